/*
 * Three int-backed modes numbered 0 to 2, so an unset value is Nothing.
 */
namespace Weldaria.Common.Object
{
    public enum TransactionMode
    {
        Nothing,
        Auto,
        Manual
    }
}
