// Stands in for the enums of the ADO COM library (ADODB), with the numeric values of ADO's constants.
namespace ADODB
{
    public enum CursorLocationEnum
    {
        adUseClient = 3
    }

    public enum CursorTypeEnum
    {
        adOpenForwardOnly = 0,
        adOpenStatic = 3
    }

    public enum LockTypeEnum
    {
        adLockReadOnly = 1
    }

    public enum CommandTypeEnum
    {
        adCmdText = 1
    }

    public enum DataTypeEnum
    {
        adInteger = 3,
        adVarChar = 200,
        adVarWChar = 202
    }

    public enum ParameterDirectionEnum
    {
        adParamInput = 1
    }

    public enum ExecuteOptionEnum
    {
        adExecuteNoRecords = 128
    }

    public enum ObjectStateEnum
    {
        adStateOpen = 1
    }
}
