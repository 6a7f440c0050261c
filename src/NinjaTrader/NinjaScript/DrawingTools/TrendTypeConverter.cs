/*
 * Two type converters decide what a property grid shows for a trend drawing tool and its levels.
 * The first keeps the base properties but swaps the "PriceLevels" entry for a copy relabeled
 * "Levels" in the "Lines" group. The second filters a TrendLevel's properties by visibility flags
 * and by the level's name.
 */
#region Using declarations

using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using NinjaTrader.Gui;
using NinjaTrader.Gui.DrawingTools;

#endregion

namespace NinjaTrader.NinjaScript.DrawingTools
{
	public class TrendTypeConverter : DrawingToolPropertiesConverter
	{
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			PropertyDescriptorCollection propertyDescriptorCollectionBase = base.GetPropertiesSupported(context)
				? base.GetProperties(context, value, attributes)
				: TypeDescriptor.GetProperties(value, attributes);

			PropertyDescriptorCollection pdc = new PropertyDescriptorCollection(null);

			if (propertyDescriptorCollectionBase != null)
			{
				foreach (PropertyDescriptor pdBase in propertyDescriptorCollectionBase)
				{
					// The getter o => value returns the converted object itself rather than the
					// property's own value, and Order 99 sorts this entry after lower-ordered
					// ones.
					if (pdBase.Name == "PriceLevels")
						pdc.Add(new PropertyDescriptorExtended(pdBase, o => value, null,
							new Attribute[] { new DisplayAttribute { ResourceType = typeof(Custom.Resource), Name = "Levels", GroupName = "Lines", Prompt = "NinjaScriptDrawingToolsPriceLevelsPrompt", Order=99} }));
					else
						pdc.Add(pdBase);
				}
			}

			return pdc;
		}
	}
	
	
	
public class TrendLevelTypeConverter : TypeConverter
{
	public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object component, Attribute[] attrs)
	{
		TrendLevel trendLevel		= component as TrendLevel;
		PropertyDescriptorCollection pdc = base.GetPropertiesSupported(context)
			? base.GetProperties(context, component, attrs)
			: TypeDescriptor.GetProperties(component, attrs);

		// A component that is not a TrendLevel yields null, meaning no properties.
		if (trendLevel == null || pdc == null)
			return null;

		PropertyDescriptorCollection pdcNew = new PropertyDescriptorCollection(null);

		foreach (PropertyDescriptor pd in pdc)
			if (pd.Name != "Value" || trendLevel.IsValueVisible)
				if (pd.IsBrowsable && trendLevel.Name != "Trend" && trendLevel.Name != "Parallel")
					pdcNew.Add(pd);

		return pdcNew;
	}

	public override bool GetPropertiesSupported(ITypeDescriptorContext context)
	{
		return true;
	}
}
	
}
