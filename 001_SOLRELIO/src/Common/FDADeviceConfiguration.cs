/*
 * Answers queries over a loaded device configuration: data items from "variableSection",
 * enumerations from "enumerationSection", groups from "groupSection", and upload/download ordering
 * from "uploadDownloadOrderSection". Unit text is resolved as a chain. A data item's Unit names
 * another data item, which is either a fixed unit holding its text in Value or an enum variable
 * whose enumeration maps numeric codes to labels. Validators are gathered from fixed-name children
 * of a data item. Each query fetches its section again instead of caching it.
 */
using SOLRELIO.Configuration;
using SOLRELIO.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using SOLRELIO.Core;
namespace SOLRELIO.Common
{
    /// <summary>
    /// FDA Device Configuration for a FDA simulation
    /// implementation 
    /// </summary>
    public class FDADeviceConfiguration : SOLRELIO.Configuration.Configuration
    {

        /// <summary>
        /// Section names shared by the data item, unit and enumeration lookups.
        /// </summary>
        readonly string _DataItemSection = "variableSection";
        readonly string _EnumerationSection = "enumerationSection";

        public FDADeviceConfiguration()
            : base()
        {
        }

        /// <summary>
        /// This function returns the List of items from XML File in ascending order
        /// </summary>
        /// <returns></returns>
        public List<UpDownItemOrderDefinition> GetUploadItemsOrder()
        {
            // Collects the order entries and sorts them ascending by UploadOrder; for example,
            // orders 3, 1, 2 come back as 1, 2, 3. OrderBy is stable, so equal orders keep
            // document order. The section is not null-checked and must exist.
            Section uploadDownloadSection = GetSection("uploadDownloadOrderSection");
            List<UpDownItemOrderDefinition> currentItemList = new System.Collections.Generic.List<UpDownItemOrderDefinition>();
            foreach (UpDownItemOrderDefinition currentItem in uploadDownloadSection.Children.OfType<UpDownItemOrderDefinition>())
            {
                currentItemList.Add(currentItem); 
            }
            IOrderedEnumerable<UpDownItemOrderDefinition> upOrder = currentItemList.OrderBy(upDownItem => upDownItem.UploadOrder);
            return upOrder.ToList();
        }
        /// <summary>
        /// This function returns the List of items ordered by their download order
        /// </summary>
        /// <returns></returns>
        public List<UpDownItemOrderDefinition> GetDownloadItemsOrder()
        {
            // Same as the upload list but sorted by DownloadOrder, so the same item can take a
            // different position in each list.
            Section uploadDownloadSection = GetSection("uploadDownloadOrderSection");
            List<UpDownItemOrderDefinition> currentItemList = new System.Collections.Generic.List<UpDownItemOrderDefinition>();
            foreach (UpDownItemOrderDefinition currentItem in uploadDownloadSection.Children.OfType<UpDownItemOrderDefinition>())
            {
                currentItemList.Add(currentItem);
            }
            IOrderedEnumerable<UpDownItemOrderDefinition> upOrder = currentItemList.OrderBy(upDownItem => upDownItem.DownloadOrder);
            return upOrder.ToList();
        }

        /// <summary>
        /// Takes the name of the item and unit code to return the unit text
        /// </summary>
        /// <param name="itemName"></param>
        /// <param name="unitCode"></param>
        /// <returns></returns>
        public string GetUnitText(string itemName, int unitCode)
        {
            Guard.StringNotNullOrEmpty(itemName, "itemName");
            Guard.ArgumentNotNull(unitCode, "unitCode");

            // The empty string is returned whenever the unit cannot be resolved. That covers no
            // Unit, a non-enum unit that is not "FixedUnitVariable", an empty Enum name, a missing
            // enumeration, or no item with a matching code.
            string unitText = string.Empty;
            
            Section fdaVariableSection = this.GetSection(_DataItemSection);
            Section fdaEnumerationSection = this.GetSection(_EnumerationSection);
            FDAVariableDefinition unitDefinition = GetUnitDefinitionForItem(itemName);
            if (unitDefinition == null)
            {
                return unitText;
            }
            // A fixed unit stores its display text directly in Value, so no enumeration is
            // consulted.
            if (unitDefinition.TypeOf == "FixedUnitVariable")
            {
                unitText = unitDefinition.Value;
            }
            else
            {
                EnumVariableDefinition enumerationVariable = unitDefinition as EnumVariableDefinition;
                if (enumerationVariable == null || string.IsNullOrEmpty(enumerationVariable.Enum))
                {
                    return unitText;
                }
                EnumerationDefinition enumeration = GetEnumeration(enumerationVariable.Enum);
                if (enumeration != null)
                {
                    foreach (EnumItemDefinition enumItem in enumeration.Children.OfType<EnumItemDefinition>())
                    {
                        // Each item's Value is converted to int and compared with unitCode, and
                        // the first match wins. For example, unitCode 2 with items ("1","m") and
                        // ("2","ft") gives "ft". A non-numeric Value throws when the loop reaches
                        // it.
                        if (Convert.ToInt32(enumItem.Value) == unitCode)
                        {
                            unitText = enumItem.Label;
                            break;
                        }
                    }
                }
            }
            return unitText;
        }

        /// <summary>
        /// Method to get the enumeration definition
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public EnumerationDefinition GetEnumeration(string name)
        {
            // Returns null when the element is missing or is not an EnumerationDefinition.
            Section enumerationSection = this.GetSection(_EnumerationSection);
            IConfigurationElement enumerationDef = enumerationSection.GetElement(name);
            return enumerationDef as EnumerationDefinition;
        }
        /// <summary>
        /// Method to get the Conditional enumeration definition
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public ConditionalEnumerationDefinition GetConditionalEnumeration(string name)
        {
            // Also returns null when the element exists but is not a conditional enumeration.
            Section enumerationSection = this.GetSection(_EnumerationSection);
            IConfigurationElement enumerationDef = enumerationSection.GetElement(name);
            if (enumerationDef == null)
                return null;
            return enumerationDef as ConditionalEnumerationDefinition;
        }
        /// <summary>
        /// Returns whether the data item exists or not
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool IsDataItemExists(string name)
        {
            // Any exception from the lookup is logged and reported as false.
            try
            {
                return GetDataItemTag(name) != null;
            }
            catch (Exception ex)
            {
                Log.Error("Exception Captured in IsDataItemExists", ex);
            }
            return false;
        }
        /// <summary>
        /// Method to get the Data Item definition
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>

        public FDAVariableDefinition GetDataItemTag(string name)
        {
            // Returns null when the element is missing or is not an FDAVariableDefinition.
            Section fdaVariableSection = this.GetSection(_DataItemSection);
            IConfigurationElement itemDef = fdaVariableSection.GetElement(name);
            return itemDef as FDAVariableDefinition;
        }
        /// <summary>
        /// Method to get Unit definitions for the specified data item
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public FDAVariableDefinition GetUnitDefinitionForItem(string name)
        {
            // Performs two lookups: first the item, then the data item named by its Unit. For
            // example, item "Flow" with Unit "FlowUnit" returns the "FlowUnit" definition. Returns
            // null when the item is missing or has no Unit.
            FDAVariableDefinition dataItem = GetDataItemTag(name);
            if (dataItem != null && !string.IsNullOrEmpty(dataItem.Unit))
            {
                return GetDataItemTag(dataItem.Unit);
            }
            return null;
        }
        /// <summary>
        /// Method to get the group definition
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public GroupDefinition GetGroup(string name)
        {
            // A missing section gives null, and an exception during the lookup is logged and also
            // gives null.
            Section navigationSection = this.GetSection("groupSection");
            if (navigationSection == null)
            {
                return null;
            }
            GroupDefinition groupu = null;
            try
            {
                groupu = navigationSection.GetElement(name) as GroupDefinition;
            }
            catch (Exception ex)
            {
                Log.Error("Error while loading the Navigation Section " + name, ex);
            }
            return groupu;
        }
        /// <summary>
        /// Method to get the List of Validators from the name of the element
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public List<ValidatorDefinition> GetValidators(string name)
        {
            // Validators are taken from fixed child names in a fixed order: Range, Length, Format,
            // then DynamicRange. Missing ones are skipped, and an unknown item gives an empty list
            // rather than null.
            List<ValidatorDefinition> validators = new List<ValidatorDefinition>();
            FDAVariableDefinition fdaElement = GetDataItemTag(name);
            if (fdaElement != null)
            {
                ValidatorDefinition rangeValidator = fdaElement.GetElement("RangeValidator") as ValidatorDefinition;
                if (rangeValidator != null)
                {
                    validators.Add(rangeValidator);
                }
                ValidatorDefinition dynamicValidator = fdaElement.GetElement("LengthValidator") as ValidatorDefinition;
                if (dynamicValidator != null)
                {
                    validators.Add(dynamicValidator);
                }
                ValidatorDefinition formatValidator = fdaElement.GetElement("FormatValidator") as ValidatorDefinition;
                if (formatValidator != null)
                {
                    validators.Add(formatValidator);
                }
                ValidatorDefinition dynamicRangeValidator = fdaElement.GetElement("DynamicRangeValidator") as ValidatorDefinition;
                if (dynamicRangeValidator != null)
                {
                    validators.Add(dynamicRangeValidator);
                }

            }
            return validators;
        }
    }
}
