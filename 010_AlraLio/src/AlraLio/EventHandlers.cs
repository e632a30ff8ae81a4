/*
 * Sender-plus-arguments delegate types for NMEA messages and compound node events.
 */
using System;

namespace AlraLio
{
    public delegate void NMEAMsg(object sender, NMEAMsgEventArgs e);
    public delegate void NodeEventCompound(object sender, NodeEventCompoundEventArgs e);
}
