/*
 * Contract for objects that can render themselves as a string.
 */
namespace AlraLio
{
    internal interface ElementPrintable
    {
        string Print();
    }
}
