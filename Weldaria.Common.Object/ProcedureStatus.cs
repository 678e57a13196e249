/*
 * Two-valued result flag with OK as 0, so an unset ProcedureStatus reads as OK.
 */
namespace Weldaria.Common.Object
{
    public enum ProcedureStatus
    {
        OK,
        NG
    }
}
