/*
 * Five internal conditions, numbered from InArray at 0 through Value at 4.
 */
namespace LitJson
{
    internal enum Condition
    {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }
}
