/*
 * Keeps one process-wide registry of GNSS rover stations and assistance (base) stations, each
 * keyed by name, and records every registered station's configuration as an identity object
 * alongside it. The number of stations is capped (four rovers, two assistance stations), and
 * duplicate names are refused. When a rover that wants assistance is added, its assistance input
 * is subscribed to the named assistance station if that station is already present; otherwise the
 * link is made later, when that assistance station is added. Removing a station stops all its
 * streams and drops those subscriptions. All changes to the dictionaries are serialized on
 * LockService, and the static helpers reach the single instance through Manager.
 */
using System.Collections.Generic;
using Tools;
using System.Linq; 
using System; 
using static System.IO.Path; 

namespace GNSSStationCore
{
    public sealed class GSM : IGSM
    {
        /// <summary>
        /// Shared by every instance and helper; each add or remove of a rover writes its trace
        /// lines through it.
        /// </summary>
        static Tools.ErrorIO log = new Tools.ErrorIO((int)Tools.ApplicationSystem.GroupID.MANAGER, (int)Tools.ApplicationSystem.ID.GNSSCORE, Vortex.Collect);
        /// <summary>
        /// Guards only the lazy creation of the singleton, separate from LockService, which guards
        /// the station dictionaries.
        /// </summary>
        static object LockAccess = new object();
        static object LockService = new object();
        /// <summary>
        /// Upper bounds on station counts, checked with a strict "less than" in the add methods: a
        /// fifth rover or a third assistance station is refused.
        /// </summary>
        enum MaxStation
        {
            ASSISTANCE = 2,
            ROVERS = 4,
        }

        static GSM GNSSSM;
        /// <summary>
        /// Private, so the only instance is the one built by Manager.
        /// </summary>
        private GSM()
        {
            GNSSStationRovers = new Dictionary<string, IGNSSStationRover>();
            GNSSStationAssistances = new Dictionary<string, IGNSSStationAssistance>();
            // Identity dictionaries mirror the station dictionaries key for key, so a caller can
            // read back each station's configuration.
            RoversID = new Dictionary<string, RoverStationIdentity>(); // Id of the Rover for file saving
            AssistanceID = new Dictionary<string, AssistanceStationIdentity>(); // Id of the Assistance for file saving
        }
        /// <summary>
        /// Lazily builds the singleton; checking for null and creating inside the lock means two
        /// threads racing on first access still get the same instance.
        /// </summary>
        public static GSM Manager
        {
            get
            {
                lock (LockAccess)
                {
                    if (GNSSSM == null)
                        GNSSSM = new GSM();
                }
                return GNSSSM;
            }
        }

        #region usefull
        /// <summary>
        /// Returns null when no rover has that name, because of the null-conditional call.
        /// </summary>
        public static MetaDataTriggers GetTrigger(string RoverName)
        {
            return Manager.GetRoverInterface(RoverName)?.GetMetaDataTriggers();
        }

        public static IProduct GetProduct(string RoverName)
        {
            return Manager.GetRoverInterface(RoverName).GetProductInterface();
        }

        /// <summary>
        /// The name is looked up as a rover first and, if no rover has it, as an assistance
        /// station, so this serves both kinds of station.
        /// </summary>
        public static IMD_Product GetMD_Product(string RoverName)
        {
            if (Manager.GetRoverInterface(RoverName) != null)
                return Manager.GetRoverInterface(RoverName).GetMetaData().GetProduct();
            else
                return Manager.GetAssistanceInterface(RoverName).GetMetaData().GetProduct();
        }
        public static IMD_GNSS GetMD_GNSS(string RoverName)
        {
            if (Manager.GetRoverInterface(RoverName) != null)
                return Manager.GetRoverInterface(RoverName).GetMetaData().GetGNSS();
            else
                return Manager.GetAssistanceInterface(RoverName).GetMetaData().GetGNSS();
        }

        /// <summary>
        /// Rover-only lookup, unlike GetMD_Product and GetMD_GNSS, which fall back to assistance
        /// stations.
        /// </summary>
        public static IMD_DR GetMD_DR(string RoverName)
        {
            return Manager.GetRoverInterface(RoverName).GetMetaData().GetDR();
        }
        public static IGNSSStationRover IRover(string RoverName)
        {
            return Manager.GetRoverInterface(RoverName);
        }

        public static IGNSSStationAssistance IAssistance(string StationName)
        {
            return Manager.GetAssistanceInterface(StationName);
        }
        #endregion

        
       
        /// <summary>
        /// A non-empty FileReplay sends the identity down the replay path, which uses only the file
        /// name, product and main decoders; the serial and assistance fields are ignored there.
        /// This lets identities returned by GetRoverIDs be passed back in unchanged.
        /// </summary>
        public bool AddRover(RoverStationIdentity RSI)
        {
            if (!string.IsNullOrEmpty(RSI.FileReplay))
                return AddReplay(RSI.FileReplay, RSI.Product, RSI.MainDecoders);
            return AddRover(RSI.RoverName, RSI.Product, RSI.MainSerial, RSI.MainDecoders, RSI.SecondserialSettings, RSI.SecondDecoders, RSI.Assistance, RSI.AssistanceName, RSI.AssistancePort); 
        }
        /// <summary>
        /// Returns true only when the rover was actually added; a full registry or a name already
        /// in use gives false. The trace lines are written in either case.
        /// </summary>
        public bool AddRover(string RoverName, TeseoInfo Product, TSerialSettings MainserialSettings, List<Decoder.DECODER_TYPE> lMainSerialdecoders, TSerialSettings SecondserialSettings, List<Decoder.DECODER_TYPE> lSecondSerialdecoders, bool assistance = false, string GNSSBaseStationAssistanceName = "", TSerialSettings AssistanceSerialSettings = null)
        {
            bool res = false;
            lock (LockService)
            {
                // Trace
                log.SetInfo("Add rover {0} :", new object[] { RoverName });
                if (MainserialSettings != null)
                    log.SetInfo("Main COM {0} :", new object[] { MainserialSettings.StrNameCom });
                if (lMainSerialdecoders != null)
                    foreach(Decoder.DECODER_TYPE dt in lMainSerialdecoders)
                        log.SetInfo("   DEC {0} :", new object[] { dt.ToString() });
                if (SecondserialSettings != null)
                    log.SetInfo("Sec  COM {0} :", new object[] { SecondserialSettings.StrNameCom });
                // Second-port decoders are logged only when a second port is configured.
                if (SecondserialSettings != null && lSecondSerialdecoders != null)
                    foreach (Decoder.DECODER_TYPE dt in lSecondSerialdecoders)
                        log.SetInfo("   DEC {0} :", new object[] { dt.ToString() });
            
            
            // check if can add station
                if (GNSSStationRovers.Count() < (int)MaxStation.ROVERS && GNSSStationRovers.ContainsKey(RoverName) == false)
                {
                    // add station rover
                    GNSSStationRovers.Add(RoverName, new GNSSStationRover(RoverName, Product, MainserialSettings, lMainSerialdecoders, SecondserialSettings, lSecondSerialdecoders, assistance, GNSSBaseStationAssistanceName, AssistanceSerialSettings));
                    // keep the description in Rover identity list
                    RoversID.Add(RoverName, RoverStationIdentity.Factory(RoverName, Product, MainserialSettings, lMainSerialdecoders, SecondserialSettings, lSecondSerialdecoders, assistance, GNSSBaseStationAssistanceName, AssistanceSerialSettings));
                    // The station and its identity are added together, so both dictionaries hold
                    // the same rover keys.
                    res = true;
                }
               
                // update assistance input if necessary/possible
                if (res && assistance && GetAssistanceInformation(GNSSBaseStationAssistanceName) != null)
                    GetAssistanceInterface(GNSSBaseStationAssistanceName).SubscribeAssistance(GNSSStationRovers[RoverName].GetInformation().AssistanceInput);
            }
            return res;
        }

        /// <summary>
        /// An assistance station uses serial settings when they are given, and otherwise its
        /// Ethernet settings.
        /// </summary>
        public bool AddAssistance(AssistanceStationIdentity ASSI)
        {
            bool res = false;
            lock (LockService)
            {
                // check if can add station
                if (GNSSStationAssistances.Count() < (int)MaxStation.ASSISTANCE && GNSSStationAssistances.ContainsKey(ASSI.AssistanceName) == false)
                {
                    // add assistance station
                    if (ASSI.SerialSettings == null)
                        GNSSStationAssistances.Add(ASSI.AssistanceName, new GNSSStationAssistance(ASSI.AssistanceName, ASSI.Eth_settings, ASSI.Decoders));
                    else
                        GNSSStationAssistances.Add(ASSI.AssistanceName, new GNSSStationAssistance(ASSI.AssistanceName, ASSI.SerialSettings, ASSI.Decoders));

                    // After registering, every rover already waiting on this assistance name is
                    // subscribed to it. GetAssistanceInterface locks LockService again, which
                    // works because lock is re-entrant on the same thread.
                    AssistanceID.Add(ASSI.AssistanceName, ASSI);
                    // if assitance name already associated, then set assistance
                    foreach (var Rassistance in GetRoverInformations().Where(Irover => Irover.Assistance == true && Irover.AssistanceName == ASSI.AssistanceName).Select(Irover => Irover.StationName))
                        GetAssistanceInterface(ASSI.AssistanceName).SubscribeAssistance(GNSSStationRovers[Rassistance].GetInformation().AssistanceInput);
                    res = true;
                }
            }
            return res; 
        }



        // add new class of rover = just for replay
        public bool AddReplay(string Filename, TeseoInfo Product, List<Decoder.DECODER_TYPE> lMainSerialdecoders)
        {
            bool res = false;
            lock (LockService)
            {
                string Name = GetFileNameWithoutExtension(Filename); 
                if (GNSSStationRovers.Count() < (int)MaxStation.ROVERS && GNSSStationRovers.ContainsKey(Name) == false)
                {
                    // add station rover
                    GNSSStationRovers.Add(Name, new GNSSStationRover(Name , Filename, Product, lMainSerialdecoders));
                    // keep the description in Rover identity list
                    RoversID.Add(Name, RoverStationIdentity.Factory(Filename, Product, lMainSerialdecoders));
                    res = true;
                }
            }
            return res;
        }

        public IGNSSStationRover GetRoverInterface(string RoverName)
        {
            lock (LockService)
            {
                if (GNSSStationRovers.ContainsKey(RoverName))
                    return GNSSStationRovers[RoverName];
                else
                    return null;
            }
        }
        /// <summary>
        /// Returns a copy of the values taken under the lock, so callers can iterate it while other
        /// threads add or remove stations.
        /// </summary>
        public List<IGNSSStationRover> GetRoverInterfaces()
        {
            List<IGNSSStationRover> GNSSStationRovers = new List<IGNSSStationRover>();
            lock (LockService)
            {
                GNSSStationRovers = this.GNSSStationRovers.Values.ToList();
            }
            return GNSSStationRovers;
        }
        /// <summary>
        /// Despite the parameter name, this looks up assistance stations; it returns null for an
        /// unknown name.
        /// </summary>
        public IGNSSStationAssistance GetAssistanceInterface(string RoverName)
        {
            lock (LockService)
            {
                if (GNSSStationAssistances.ContainsKey(RoverName))
                    return GNSSStationAssistances[RoverName];
                else
                    return null;
            }
        }
        public List<IGNSSStationAssistance> GetAssistanceInterfaces()
        {
            List<IGNSSStationAssistance> GNSSStationAssistances = new List<IGNSSStationAssistance>();
            lock (LockService)
            {
                GNSSStationAssistances = this.GNSSStationAssistances.Values.ToList();
            }
            return GNSSStationAssistances;
        }

        /// <summary>
        /// Rover stations by name; always changed under LockService.
        /// </summary>
        Dictionary<string, IGNSSStationRover> GNSSStationRovers;
        Dictionary<string, IGNSSStationAssistance> GNSSStationAssistances;
        Dictionary<string,RoverStationIdentity> RoversID;
        Dictionary<string, AssistanceStationIdentity> AssistanceID; 
        
        /// <summary>
        /// Before stopping a rover, it is unsubscribed from its assistance station. This happens
        /// only if exactly one registered assistance station carries the rover's AssistanceName.
        /// </summary>
        public bool RemoveRover(string RoverName)
        {
            bool res = false;
            lock (LockService)
            {
                if (GNSSStationRovers.ContainsKey(RoverName))
                {
                    // Trace
                    log.SetInfo("Remove rover {0} :", new object[] { RoverName });

                    // if assistance associated
                    if (GNSSStationRovers[RoverName].GetInformation().Assistance) {
                        var IAssociated = GNSSStationAssistances.Where(Assistance => Assistance.Value.GetInformation().StationName == GNSSStationRovers[RoverName].GetInformation().AssistanceName);
                        // if one assistance station is associated (can be 0 if base station has been unplugged
                        if (IAssociated.Count() == 1) 
                            IAssociated.ElementAt(0).Value.UnsubscribeAssistance(GNSSStationRovers[RoverName].GetInformation().AssistanceInput);
                    }

                    // Stop rover station
                    ((IGNSSStation)GNSSStationRovers[RoverName]).Stop(StreamRouter.TYPE.ALL);
                    // Stops every stream type of the rover before it leaves the dictionary.
                    res = true;
                }
                else
                    log.SetInfo("Remove rover {0} does not exist", new object[] { RoverName });
                // Removal of both entries runs even for an unknown name, and the result is also
                // true when only an identity record was present.
                GNSSStationRovers.Remove(RoverName);
                res |= RoversID.Remove(RoverName);
            }
            return res;
        }

        /// <summary>
        /// Calls RemoveRover from inside the same lock, which relies on re-entrant locking. Because
        /// res starts true, the method returns true whatever the individual removals report.
        /// </summary>
        public bool RemoveRovers()
        {
            bool res = true;
            lock (LockService)
            {
                List<string> List = GNSSStationRovers.Keys.ToList();
                foreach (var key in List)
                {
                    res |= RemoveRover(key); 
                    res |= RoversID.Remove(key);
                }
            }
            return res;
        }

        /// <summary>
        /// Stops the base station, then unsubscribes each rover that names it. The rovers keep
        /// their Assistance and AssistanceName settings, so re-adding a station under the same name
        /// subscribes them again in AddAssistance.
        /// </summary>
        public bool RemoveAssistance(string AssistanceName)
        {
            bool res = false;
            lock (LockService)
            {
                if (GNSSStationAssistances.ContainsKey(AssistanceName))
                {
                    // Stop Base station
                    ((IGNSSStation)GNSSStationAssistances[AssistanceName]).Stop(StreamRouter.TYPE.ALL);

                    // update associated rover assistance => unsubscribe
                    foreach (var Rassistance in GetRoverInformations().Where(Irover => Irover.Assistance == true && Irover.AssistanceName == AssistanceName).Select(Irover => Irover.StationName))
                        GNSSStationAssistances[AssistanceName].UnsubscribeAssistance(GNSSStationRovers[Rassistance].GetInformation().AssistanceInput);

                    res = true;
                }
                // As with rovers, both entries are removed even when the name is unknown, and an
                // existing identity alone makes the result true.
                GNSSStationAssistances.Remove(AssistanceName);
                res |= AssistanceID.Remove(AssistanceName);
            }
            return res;
        }

        /// <summary>
        /// Same pattern as RemoveRovers: re-entrant calls under LockService, and a result that
        /// starts true.
        /// </summary>
        public bool RemoveAssistances()
        {
            bool res = true;
            lock (LockService)
            {
                List<string> List = GNSSStationAssistances.Keys.ToList();
                foreach (var key in List)
                {
                    res |= RemoveAssistance(key);
                    res |= AssistanceID.Remove(key);
                }
            }
            return res;
        }

        /// <summary>
        /// Unlike the interface getters, this reads the dictionary without taking LockService.
        /// </summary>
        public GNSSStationRover.Information GetRoverInformation(string RoverName)
        {
            if (GNSSStationRovers.ContainsKey(RoverName))
                return GNSSStationRovers[RoverName].GetInformation();
            else
                return null;
        }

        /// <summary>
        /// Builds a fresh list of each rover's current information; AddAssistance and
        /// RemoveAssistance use it to find rovers by assistance name.
        /// </summary>
        public List<GNSSStationRover.Information> GetRoverInformations()
        {
            return GNSSStationRovers.Select(irover => irover.Value.GetInformation()).ToList();
        }


        public GNSSStationAssistance.Information GetAssistanceInformation(string AssistanceName)
        {
            if (GNSSStationAssistances.ContainsKey(AssistanceName))
                return GNSSStationAssistances[AssistanceName].GetInformation();
            else
                return null;
        }

        public List<GNSSStationAssistance.Information> GetAssistanceInformations()
        {
            return GNSSStationAssistances.Select(iass => iass.Value.GetInformation()).ToList();
        }

        /// <summary>
        /// Returns null when the name is unknown, since TryGetValue leaves ID at its default.
        /// </summary>
        public AssistanceStationIdentity GetAssistanceID(string AssistanceName)
        {
            AssistanceStationIdentity ID = null; 
            lock (LockService)
            {
                AssistanceID.TryGetValue(AssistanceName, out ID); 
            }
            return ID; 
        }
        
        public RoverStationIdentity GetRoverID(string RoverName)
        {
            RoverStationIdentity ID = null;
            lock (LockService)
            {
                RoversID.TryGetValue(RoverName, out ID);
            }
            return ID;
        }

        /// <summary>
        /// Returns a new list of the stored identities, read without LockService.
        /// </summary>
        public List<AssistanceStationIdentity> GetAssistanceIDs()
        {
            return AssistanceID.Values.ToList(); 
        }
        public List<RoverStationIdentity> GetRoverIDs()
        {
            return RoversID.Values.ToList();
        }
    }

    [Serializable]
    public class RoverStationIdentity
    {
        public string RoverName;
        public TeseoInfo Product;
        public TSerialSettings MainSerial;
        public List<Decoder.DECODER_TYPE> MainDecoders;
        public TSerialSettings SecondserialSettings;
        public List<Decoder.DECODER_TYPE> SecondDecoders;
        public bool Assistance;
        public string AssistanceName;
        /// <summary>
        /// Serial settings passed on to the rover for its assistance input.
        /// </summary>
        public TSerialSettings AssistancePort;

        // used only for replay file 
        public string FileReplay; 

        /// <summary>
        /// Copies the arguments field for field and leaves FileReplay null, so AddRover routes such
        /// an identity to the live-station path.
        /// </summary>
        public static RoverStationIdentity Factory(string roverName, TeseoInfo product, TSerialSettings MainserialSettings, List<Decoder.DECODER_TYPE> lMainSerialdecoders, TSerialSettings SecondserialSettings, List<Decoder.DECODER_TYPE> lSecondSerialdecoders, bool assistance = false, string GNSSBaseStationAssistanceName = "", TSerialSettings AssistanceSerialSettings = null)
        {
            return new RoverStationIdentity()
            {
                RoverName = roverName,
                Product = product,
                MainSerial = MainserialSettings,
                MainDecoders = lMainSerialdecoders,
                SecondserialSettings = SecondserialSettings,
                SecondDecoders = lSecondSerialdecoders,
                Assistance = assistance,
                AssistanceName = GNSSBaseStationAssistanceName,
                AssistancePort = AssistanceSerialSettings
            }; 
        }

        // Only for replay class
        public static RoverStationIdentity Factory(string Filename, TeseoInfo product, List<Decoder.DECODER_TYPE> lMainSerialdecoders)
        {
            // Derives RoverName the same way AddReplay derives its key, so the identity's name
            // matches the rover's dictionary key.
            return new RoverStationIdentity()
            {
                RoverName = GetFileNameWithoutExtension(Filename),
                FileReplay = Filename, 
                Product = product,
                MainDecoders = lMainSerialdecoders,
            };
        }
    }
}
