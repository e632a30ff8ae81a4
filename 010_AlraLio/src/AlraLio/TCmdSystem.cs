/*
 * Sends fixed commands, or text supplied by the caller, to the receiver attached to a named
 * device. Each method appends a newline, encodes the text as ASCII and gets the product interface
 * through GSM.Manager.GetRoverInterface(device). It then passes the bytes and their count to
 * SendCtrlCommand. Any exception from the lookup or the send is caught and written to the shared
 * error log rather than rethrown, so callers cannot tell a failed send from a successful one.
 */
using System;
using System.Text;

using Tools;
using static GNSSStationCore.GSM;
using GNSSStationCore;

namespace AlraLio
{
    static class TCmdSystem
    {
        //---------------------------------------------------
        static ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.FORM, (int)ApplicationSystem.ID.COMMAND_NMEA, Vortex.Collect);
        //---------------------------------------------------

        #region Commande System

        public static void SendColdStart(string device)
        {

            // With the newline appended this string becomes 12 ASCII bytes, and that length is
            // passed as a ulong.
            string scCom = "$PSTMCOLD,F";


            Byte[] scfg = Encoding.ASCII.GetBytes(scCom + "\n");
            try
            {
                TSConsole.WriteLine("Send {0} cmd", scCom);
                // The whole lookup chain runs inside the try, so an exception at any step is
                // logged under this method's message prefix.
                GNSSStationCore.GSM.Manager.GetRoverInterface(device).GetProductInterface().SendCtrlCommand(scfg, (ulong)scfg.Length);
            }
            catch (Exception ex)
            {
                log.SetError("Send cold start cmd :" + ex.ToString());
            }
        }

        public static void SendWarmStart(string device)
        {

            string scCom = "$PSTMWARM";


            Byte[] scfg = Encoding.ASCII.GetBytes(scCom + "\n");
            try
            {
                TSConsole.WriteLine("Send {0} cmd", scCom);
                GNSSStationCore.GSM.Manager.GetRoverInterface(device).GetProductInterface().SendCtrlCommand(scfg, (ulong)scfg.Length);
            }
            catch (Exception ex)
            {
                log.SetError("SendWarmStart :" + ex.ToString());
            }
        }

        public static void SendHotStart(string device)
        {

            // Same pattern as the cold start, e.g. this string plus the newline is 9 bytes.
            string scCom = "$PSTMHOT";


            Byte[] scfg = Encoding.ASCII.GetBytes(scCom + "\n");
            try
            {
                TSConsole.WriteLine("Send {0} cmd", scCom);
                GNSSStationCore.GSM.Manager.GetRoverInterface(device).GetProductInterface().SendCtrlCommand(scfg, (ulong)scfg.Length);
            }
            catch (Exception ex)
            {
                log.SetError("SendHotStart :" + ex.ToString());
            }
        }

        public static void SendReset(string device)
        {

            string scCom = "$PSTMSRR";


            Byte[] scfg = Encoding.ASCII.GetBytes(scCom + "\n");
            try
            {

                // Unlike the other commands, the reset is not echoed to TSConsole before sending.
                GNSSStationCore.GSM.Manager.GetRoverInterface(device).GetProductInterface().SendCtrlCommand(scfg, (ulong)scfg.Length);
            }
            catch (Exception ex)
            {
                log.SetError("SendReset :" + ex.ToString());
            }
        }


        public static void SendClearCalibration(string device)
        {

            string scCom = "$PSTMNVMITEMINV,80,1";


            Byte[] scfg = Encoding.ASCII.GetBytes(scCom + "\n");
            try
            {
                TSConsole.WriteLine("Send {0} cmd", scCom);
                GNSSStationCore.GSM.Manager.GetRoverInterface(device).GetProductInterface().SendCtrlCommand(scfg, (ulong)scfg.Length);
            }
            catch (Exception ex)
            {
                log.SetError("SendClearCal:" + ex.ToString());
            }
        }

        public static void SendNMEACommand(string device, string sCommand)
        {
            // Only a newline is added to the caller's text, so any framing the receiver expects
            // must already be in sCommand. Encoding.ASCII turns any non-ASCII character into a
            // question mark.
            Byte[] scfg = Encoding.ASCII.GetBytes(sCommand+ "\n");
            try
            {
                TSConsole.WriteLine("Send {0} cmd", sCommand);
                GNSSStationCore.GSM.Manager.GetRoverInterface(device).GetProductInterface().SendCtrlCommand(scfg, (ulong)scfg.Length);
            }
            catch (Exception ex)
            {
                log.SetError("SendNMEACommand ERROR:" + ex.ToString());
            }
        }
        #endregion
    }
}
