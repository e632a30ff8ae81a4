/*
 * Decodes an NMEA byte stream with descriptor-driven settings, and publishes decoded messages
 * through a data proxy into a binary database. The constructor loads the input and output
 * descriptor files and, only if they load, builds the NMEA decoder and links its refresh event to
 * the proxy. It then creates the database and the supervisor in every case, and registers the
 * database with both the supervisor and the product metadata. Write feeds each block to the
 * decoder and passes bytes it rejects to the trash event, so a chained decoder can try them.
 */
using System;
using System.Text;
using Tools;

namespace GNSSStationCore
{
    public class DecoderNMEA : Decoder
    {
        public NMEASettings _NMEASettings { get; private set; }
        private TDecodeNmea _TDecodeNmea { get; set; }
        private TDataBaseBinary _TDataBaseBinary { get; set; }
        private TDataSupervisor _DataSupervidor { get; set; }

        private StringBuilder strBBuffer;
        private ErrorIO log;

        public DecoderNMEA(string DeviceName, DECODER_TYPE dectype, IMetaData imd, string NMEAFileDescriptorIn, string NMEAFileDescriptorOut) : base(DeviceName, "NMEA", MODE.NORMAL)
        {
            log = new ErrorIO((int)ApplicationSystem.GroupID.SYSTEM, (int)ApplicationSystem.ID.DECODER, message => { Vortex.Collect(message); });
            strBBuffer = new StringBuilder();

            _NMEASettings = new NMEASettings(NMEAFileDescriptorIn, NMEAFileDescriptorOut);
            // When the descriptor files fail to load, no decoder is created, so a later Write
            // consumes nothing.
            if (_NMEASettings.NMEASettingsStatus)
            {
                _TDecodeNmea = new TDecodeNmea(DeviceName, _NMEASettings);
                // The proxy is created only with a working decoder and does not block when empty;
                // the decoder's refresh event is its only producer here.
                _DataProxy = new DataProxy<TMessage>("TDevice._nmeaProxy", DataProxy<TMessage>.QueueBehavior.No__Block__If__Empty);
                _TDecodeNmea.EventRefreshNmeaDataBase += _DataProxy.NewDataHandler;
            }
            else
            {
                //Error
                log.SetError("TDevice: Error when loading payload file");
            }

            // These objects are built even when the descriptors failed, so the database and
            // supervisor exist in both cases.
            _TDataBaseBinary = new TDataBaseBinary(DeviceName, this, _NMEASettings);
            _DataSupervidor = new TDataSupervisor(DeviceName, imd, dectype, _NMEASettings);
            _DataSupervidor.RegisterDataBase(_TDataBaseBinary);
            // The same database instance is shared by the supervisor and the product metadata.
            imd.GetProduct().RegisterDataBase(_TDataBaseBinary);
        }

        public override ulong Write(string data)
        {
            return 0;
        }

        public override ulong Write(byte[] byteArray, ulong length)
        {
            if (_TDecodeNmea == null)
            {
                return 0;
            }
            //check OutTrashDataEvent
            strBBuffer.Append(Encoding.ASCII.GetString(byteArray, 0, (int)length));

            string Waste;
            // Waste receives the text the decoder could not use as NMEA.
            _TDecodeNmea.addData(byteArray, (int)length, out Waste);

            // Rejected text is forwarded only when something listens and it is non-empty,
            // re-encoded as ASCII bytes with its character count as length.
            if (OutTrashDataEvent != null && Waste.Length != 0)
            {
                OutTrashDataEvent(Encoding.ASCII.GetBytes(Waste), (ulong)Waste.Length);
            }
            // The full input length is reported as consumed even when part of it came back as
            // waste.
            return length;
        }

        public override bool RegisterServiceEvent(Action act)
        {
            //do nothing in this class
            return true;
        }

        //No effect should be parameter to local
        public override object GetDescriptor()
        {
            // This returns the NMEASettings instance; the rover casts it to NMEASettings to
            // register the NMEA configuration with the product interface.
            return _NMEASettings;
        }
    }
}
