/*
 * Loads the drop-down arrow brushes and a resolution-specific resource dictionary once into static
 * storage, and defines a list entry type whose equality ignores its ID. The static class fills its
 * arrays the first time any of its members is used.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Shell;
using Microsoft.Win32;


namespace WelnoDex.Common
{
    static class ELVAVELComboBoxImage
    {
        /// <summary>
        /// A separate dictionary from ELVAVELBase.resDict, loaded from the same HD or 4K source.
        /// </summary>
        public static ResourceDictionary resDict = new ResourceDictionary();
        public static ImageBrush[] ToggleButtonImage = new ImageBrush[4];
        public static ImageBrush[] UpImage = new ImageBrush[2];

        static ELVAVELComboBoxImage()
        {
            LoadUILibrary();
        }

        /// <summary>
        /// Any failure, such as a missing image, stops loading at that step and is swallowed. Later
        /// slots are then left null and the dictionary unset, with no error shown. In UpImage,
        /// index 1 holds the press file and index 0 the hover file.
        /// </summary>
        private static void LoadUILibrary()
        {
            try
            {
                ToggleButtonImage[0] = new ImageBrush(new BitmapImage(
                new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_dropdown_normal.png")
                 ));

                ToggleButtonImage[1] = new ImageBrush(new BitmapImage(
                   new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_dropdown_down_hover.png")
                    ));
                ToggleButtonImage[2] = new ImageBrush(new BitmapImage(
               new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_dropdown_down_press.png")
                ));
                ToggleButtonImage[3] = new ImageBrush(new BitmapImage(
                   new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_dropdown_disable.png")
                    ));

                UpImage[1] = new ImageBrush(new BitmapImage(
                    new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_dropdown_up_press.png")
                     ));
                UpImage[0] = new ImageBrush(new BitmapImage(
                   new Uri(ELVAVELBase.UsedUIResourcePath + "briveria_elvavel_dropdown_up_hover.png")
                    ));

                // Same HD/4K split as ELVAVELBase.LoadResource.
                if (ELVAVELBase.IsHDResource)
                    resDict.Source = new Uri("pack://application:,,,/WelnoDex;Component/UIResource/ELVAVEL_UIResource_HD.xaml");
                else
                    resDict.Source = new Uri("pack://application:,,,/WelnoDex;Component/UIResource/ELVAVEL_UIResource_4K.xaml");



            }
            catch (Exception)
            {

            }
        }
    }

/// <summary>
/// Pairs a displayed name with an ID object, both of any type.
/// </summary>
public class ELVAVELListBoxItem: IEquatable<ELVAVELListBoxItem>
    {
        public ELVAVELListBoxItem(object ItemName, object ItemID)
        {
            this.ItemID = ItemID;
            this.ItemName = ItemName;
        }

        public object ItemID { get; set; }
        public object ItemName { get; set; }

        /// <summary>
        /// Two entries are equal when their names are equal by object.Equals, whatever their IDs.
        /// For example, ("A", 1) and ("A", 2) match, two null names match, and a null other never
        /// matches. Collections that search through EqualityComparer&lt;T&gt;.Default, such as
        /// List&lt;T&gt;.Contains, apply this rule.
        /// </summary>
        public bool Equals(ELVAVELListBoxItem other)
        {
            if (other == null)
            {
                return false;
            }

            return object.Equals(this.ItemName, other.ItemName);
        }
    }
}
