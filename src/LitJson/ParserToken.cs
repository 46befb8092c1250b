#region Header
/**
 * ParserToken.cs
 *   Internal representation of the tokens used by the lexer and the parser.
 **/
#endregion
namespace LitJson
{
    /// <summary>
    /// None is Char.MaxValue + 1, which is 65536, so no token collides with a char code; Number is
    /// 65537, and so on.
    /// </summary>
    internal enum ParserToken
    {
        // Lexer tokens (see section A.1.1. of the manual)
        None = System.Char.MaxValue + 1,

        Number,
        True,
        False,
        Null,
        CharSeq,
        Char,

        // Parser Rules (A.2)
        Text,
        Object,
        ObjectPrime,
        Pair,
        PairRest,
        Array,
        ArrayPrime,
        Value,
        ValueRest,
        String,

        // End of input token
        End,
        Epsilon
    }
}
