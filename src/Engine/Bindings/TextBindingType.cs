/*
 * Lists the six text binding kinds that a binding can be set to.
 */
namespace Engine.Bindings
{
    public enum TextBindingType
    {
        simpleText,
        formattedText,
        formattedKey,
        valueAsString,
        localeTextPlusValue,
        localeTextReplaceValue
    }
}
