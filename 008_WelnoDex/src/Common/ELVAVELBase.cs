/*
 * Holds the shared scale factors, image resource root and notification delegates that the custom
 * controls read. The static constructor runs once, on first use, and picks the HD or 4K image
 * assembly from the primary screen width. LoadResource then loads the XAML resource dictionary
 * that matches the same choice.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.TextFormatting;
using System.ComponentModel;

namespace WelnoDex.Common
{
    public static class ELVAVELBase
    {

        /// <summary>
        /// Multipliers the controls apply to their design sizes, read again whenever
        /// ELVAVELControlSizeChangeEvent is invoked; a value of 1 leaves sizes unchanged.
        /// </summary>
        public static Double WidthScale = 1;
        public static Double HeightScale = 1;
        public static Double DEFAULT_SCREEN_WIDTH = 1920;
        public static Double DEFAULT_SCREEN_HEIGHT = 1080 - 1;


        /// <summary>
        /// The control image caches build their URIs from this root once, on first use, so a later
        /// change is not picked up by them.
        /// </summary>
        public static string UsedUIResourcePath = "pack://application:,,,/ELVAVEL_UIResource_HD;Component/Image/";
        //可以對外公開的監聽Function
        public static ELVAVELControlSizeChangeDelegate ELVAVELControlSizeChangeEvent = null ;
        public static ELVAVELControlNotifyDelegate PowerChangeEvent = null;
        public static ELVAVELControlNotifyDelegate DockingChangeEvent = null;

        public static ResourceDictionary resDict = null;
        public static Boolean IsHDResource = true;
        static ELVAVELBase()
        {
            DetectResourceType();
        }

        /// <summary>
        /// A primary screen 2048 or more device-independent units wide selects the 4K assembly, so
        /// a width of 1920 picks HD and 2560 picks 4K. The main window's presentation source is
        /// read first, so the type must first be used after that window has one.
        /// </summary>
        private static void DetectResourceType()
        {
            PresentationSource source = PresentationSource.FromVisual(Application.Current.MainWindow); 
            double dpiFactorX = source.CompositionTarget.TransformToDevice.M11; 
            double dpiFactorY = source.CompositionTarget.TransformToDevice.M22;

            if (SystemParameters.PrimaryScreenWidth >= 2048)
            {
                IsHDResource = false;
                UsedUIResourcePath = "pack://application:,,,/ELVAVEL_UIResource_4K;Component/Image/";
            }
            else
            {
                IsHDResource = true;
                UsedUIResourcePath = "pack://application:,,,/ELVAVEL_UIResource_HD;Component/Image/";
            }
        }

        /// <summary>
        /// Reuses one dictionary instance and reassigns its Source on every call, which reloads it
        /// from the HD or 4K XAML.
        /// </summary>
        public static ResourceDictionary LoadResource()
        {
            if (resDict == null)
                resDict = new ResourceDictionary();

            if (IsHDResource)
                resDict.Source = new Uri("pack://application:,,,/WelnoDex;Component/UIResource/ELVAVEL_UIResource_HD.xaml");
            else
                resDict.Source = new Uri("pack://application:,,,/WelnoDex;Component/UIResource/ELVAVEL_UIResource_4K.xaml");

            return resDict;
        }
    }

    }
