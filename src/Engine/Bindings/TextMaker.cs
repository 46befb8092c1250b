/*
 * Builds display strings from a TextBindigDesc by combining localized strings looked up by key
 * with property values read from the source object by reflection. The binding type selects one of
 * six strategies. Only formattedText can use more than one property name; the others that read a
 * value use just the first.
 */
using System;
using Engine.Localization;

namespace Engine.Bindings
{
    public static class TextMaker
    {
        public static string makeText(TextBindigDesc desc, ILocalization localization, object sourceObject)
        {
            switch (desc.bindingType)
            {
                case TextBindingType.simpleText:
                    return localization[desc.stringId];
                case TextBindingType.formattedText:
                    return createFormattedText(desc, localization, sourceObject);
                // Here the key itself is formatted: a stringId of "KEY_{0}" with a value of 5
                // looks up "KEY_5".
                case TextBindingType.formattedKey:
                    var newKey = createFormattedKey(desc, sourceObject);
                    return localization[newKey];
                case TextBindingType.valueAsString:
                    return getObjectValue(desc, sourceObject);
                case TextBindingType.localeTextPlusValue:
                    return localization[desc.stringId] + getObjectValue(desc, sourceObject);
                case TextBindingType.localeTextReplaceValue:
                    // Every "%VALUE%" in the localized text is replaced by the value string.
                    return localization[desc.stringId].Replace("%VALUE%", getObjectValue(desc, sourceObject));
                default:
                    // An enum value without a case throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private static string createFormattedKey(TextBindigDesc desc, object sourceObject)
        {
            var value = BindingHelper.getData(sourceObject, desc.valuePropertyName[0]);
            return string.Format(desc.stringId, value);
        }

        private static string getObjectValue(TextBindigDesc desc, object sourceObject)
        {
            var value = BindingHelper.getData(sourceObject, desc.valuePropertyName[0]);
            // Strings pass through unchanged, other values use ToString, and null becomes an empty
            // string.
            return value as string ?? (value != null ? value.ToString() : string.Empty);
        }

        private static string createFormattedText(TextBindigDesc desc, ILocalization localization, object sourceObject)
        {
            string localeFormat = localization[desc.stringId];
            // A null or empty name list returns the localized format as is. One name formats with
            // a single argument, and several names fill an argument array in order: names
            // ["a","b"] give string.Format(format, valueOfA, valueOfB).
            int valLength = desc.valuePropertyName != null ? desc.valuePropertyName.Length : 0;

            switch (valLength)
            {
                case 0:
                    return localeFormat;
                case 1:
                {
                    var o = BindingHelper.getData(sourceObject, desc.valuePropertyName[0]);
                    return string.Format(localeFormat, o);
                }
                default:
                    object[] paramsArray = new object[valLength];
                    for (int i = 0; i < valLength; i++)
                    {
                        paramsArray[i] = BindingHelper.getData(sourceObject, desc.valuePropertyName[i]);
                    }
                    return string.Format(localeFormat, paramsArray);
            }
        }
    }
}
