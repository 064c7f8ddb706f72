/*
 * Markup extension that binds a FlowDirection property in XAML to a binding built by
 * FlowDirectionConverter.CreateBinding, with a new binding for each use. ProvideValue returns that
 * binding's own result for the target, so the property is bound rather than set once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;
using System.Windows.Markup;
using BridaTro.Converters;

namespace BridaTro.Extensions 
{
    public class LocalisedFlowDirectionExtension : MarkupExtension
    {
        private Binding _flowDirectionBinding;
        public LocalisedFlowDirectionExtension()
        {
            this._flowDirectionBinding = FlowDirectionConverter.CreateBinding();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {

            return _flowDirectionBinding.ProvideValue(serviceProvider);
           
        }
    }
} 
