/*
 * Two int-backed choices, AddNewSheet = 0 and CurrentSheet = 1, so an unset value means
 * AddNewSheet.
 */
namespace Weldaria.Common.Object
{
    public enum ProcType_SpreadGearHeaderCopy
    {
        AddNewSheet,
        CurrentSheet
    }
}
