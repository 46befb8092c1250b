/*
 * Zenject factory that builds a TLocation from a TMap, an int and a bool.
 */
using Zenject;

namespace mapLib
{
    public class TLocationFactory : Factory<TMap, int, bool, TLocation>
    {
    }
}
