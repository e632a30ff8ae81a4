/*
 * Delegate signatures for database record and sequence events, player backward moves and
 * module-tagged debug traces.
 */
using AlraLio.Data;

using log4net;

using System;

using System.Windows.Forms;



namespace AlraLio
{
    public delegate void NewRecordEvent(object sender, DBEventArgs e);
    public delegate void NewSequenceEvent(object sender, DBEventArgs e);
    public delegate void PlayerMoveBackward(object sender, EventArgs e);

    public delegate void Debug(AppEnv.AppModule Module, string Trace);
}
