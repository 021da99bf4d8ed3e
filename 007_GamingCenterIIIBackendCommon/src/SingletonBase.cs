/*
 * Provides lazily created, process-wide single instances, one per closed generic type, built
 * through reflection so the derived class can keep its constructor non-public.
 */
using System;

namespace GamingCenterIII.Backend.Common
{
    public abstract class SingletonBase<T> where T : class
    {
        /// <summary>
        /// Lazy's default thread-safe mode runs the factory at most once, even when threads first
        /// read Instance together.
        /// </summary>
        private static readonly Lazy<T> _instance = new Lazy<T>(() => CreateSingletonInstance());

        public static T Instance
        {
            get
            {
                return _instance.Value;
            }
        }

        private static T CreateSingletonInstance()
        {
            // The true argument allows a private or protected parameterless constructor.
            return Activator.CreateInstance(typeof(T), true) as T;
        }

        protected SingletonBase()
        {
        }
    }

    public abstract class SingletonBase<IT, CT> where IT : class
                                                where CT : IT
    {
        private static readonly Lazy<IT> _instance = new Lazy<IT>(() => CreateSingletonInstance());

        public static IT Instance
        {
            get
            {
                return _instance.Value;
            }
        }

        private static IT CreateSingletonInstance()
        {
            // Builds the concrete CT but exposes it only as IT, so callers depend on the
            // interface.
            return Activator.CreateInstance(typeof(CT), true) as IT;
        }

        protected SingletonBase()
        {
        }
    }
}
