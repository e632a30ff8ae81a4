using System;

namespace AlraLio.DataTestPlan
{
    /// <summary>
    /// Names of the TTest.EVecCommandTest entries as the label, variable, IF, GOTO, SERIALPORT and
    /// comment commands call them, same values.
    /// </summary>
    public enum ETestCommand
    {
        E_CMDTEST_LABEL = TTest.EVecCommandTest.E_COM_LABEL,
        E_CMDTEST_VAR = TTest.EVecCommandTest.E_COM_VAR,
        E_CMDTEST_IF = TTest.EVecCommandTest.E_COM_IF,
        E_CMDTEST_GOTO = TTest.EVecCommandTest.E_COM_GOTO,
        E_CMDTEST_TCOMGENERALSERIALPORT = TTest.EVecCommandTest.E_COM_GENERIC_SERIAL_PORT,
        E_CMDTEST_Comment = TTest.EVecCommandTest.E_COM_COMMENT
    }
}
