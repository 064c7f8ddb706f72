/*
 * Markup extension that looks up UI text by Key through a binding made by
 * UITextLookupConverter.CreateBinding, with one binding for each use in XAML. Key is stored as the
 * binding's ConverterParameter, and ProvideValue returns the binding's result for the target
 * property.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Markup;
using System.ComponentModel;
using BridaTro.Converters;

namespace BridaTro.Extensions
{
    /// <summary>
    /// Provides access to the localisation framework via a markup extension 
    /// </summary>
    public class LocalisedTextExtension : MarkupExtension
    {
        private Binding _lookupBinding;
        public LocalisedTextExtension()
        {
            this._lookupBinding =UITextLookupConverter.CreateBinding("");
        }

         /// <summary>
         /// XAML assigns Key before it calls ProvideValue, and that order matters because a WPF
         /// Binding cannot be changed once it has been used. If Key is omitted, the parameter keeps
         /// the value passed at construction.
         /// </summary>
         [DefaultValue("")]
        public string Key 
        {
            get { return (string)_lookupBinding.ConverterParameter; } 
            set { _lookupBinding.ConverterParameter = value; } 
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return _lookupBinding.ProvideValue(serviceProvider);
           
        }
    }
}
