/*
 * Keeps one almanac store per satellite constellation and sends each request to the matching
 * store. The constructor fills the dictionary before any call, so every constellation it covers
 * can be found until ClearAlmanacCache swaps its entry. Incoming records are sorted by satellite
 * id; saving, loading, command building and age checks then work on a whole constellation. A
 * constellation with no entry gives false, null or -1 instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace AlraLio
{
    public class AlmanachMng
    {
        private Dictionary<TDataSupervisor.SatType, TAlmanac> _ConstellationAlmanac;

        public AlmanachMng()
        {
            _ConstellationAlmanac = new Dictionary<TDataSupervisor.SatType, TAlmanac>();
            // The loop increments the enum itself, so every numeric value from SAT_GPS up to, but
            // not including, SAT_UNKNOWN gets its own empty store.
            for (TDataSupervisor.SatType Type = TDataSupervisor.SatType.SAT_GPS;
                Type < TDataSupervisor.SatType.SAT_UNKNOWN;
                ++Type )
            {
                TAlmanac Alm = new TAlmanac();
                Alm.lSatType = Type;
                _ConstellationAlmanac.Add(Type, Alm);
            }
        }


        public bool UpdateSatAlmanac(short SatId, short DataLength, string Data)
        {
            // The constellation comes from the satellite id alone; an id that maps to a type with
            // no entry is rejected with false.
            TDataSupervisor.SatType SatType = TDataSupervisor.SatTypeInfo.SatIdToSatType(SatId);
            if (!this._ConstellationAlmanac.ContainsKey(SatType))
                return false;  // unknow constellation
            return this._ConstellationAlmanac[SatType].AddAlmanach(SatId, DataLength, Data);
        }

        public bool FlushAlmanacDB(TDataSupervisor.SatType Constellation, string PathDBFile)
        {
            if (!this._ConstellationAlmanac.ContainsKey(Constellation))
                return false;  // unknow constellation

            return this._ConstellationAlmanac[Constellation].SaveInFile(PathDBFile);
        }

        public bool LoadAlmanacDB(TDataSupervisor.SatType Constellation, string PathDBFile)
        {
            if (!System.IO.File.Exists(PathDBFile))
                return false;

            if(!this._ConstellationAlmanac.ContainsKey(Constellation))
                return false; // unknow constellation

            return this._ConstellationAlmanac[Constellation].LoadFromFile(PathDBFile);
        }

        public List<string> BuildAlmanacCommands(TDataSupervisor.SatType Constellation)
        {
            if (!this._ConstellationAlmanac.ContainsKey(Constellation))
                return null;  // unknow constellation

            return this._ConstellationAlmanac[Constellation].BuildALMANACHNMEACommand();
        }

        public int IsConstellationAvailable(TDataSupervisor.SatType Constellation)
        {
            if (!this._ConstellationAlmanac.ContainsKey(Constellation))
                return -1;  // unknow constellation

            // Gives the number of distinct satellites held, or -1 for an unknown constellation; 0
            // means nothing has been stored yet.
            return this._ConstellationAlmanac[Constellation].LSatId.Count();
        }

        public bool CheckTime(TDataSupervisor.SatType Constellation , DateTime DT)
        {
            // An empty store counts as out of date here, although TAlmanac.CheckTime on its own
            // reports true when it has no records.
            if (!this._ConstellationAlmanac.ContainsKey(Constellation) ||
                    this._ConstellationAlmanac[Constellation].LSatId.Count == 0)
                return false;

            return this._ConstellationAlmanac[Constellation].CheckTime(DT);
        }

        public bool ClearAlmanacCache(TDataSupervisor.SatType Constellation)
        {
            try
            {
                if (this._ConstellationAlmanac.ContainsKey(Constellation))
                    this._ConstellationAlmanac.Remove(Constellation);

                // Puts in a new empty store rather than clearing the old one, and adds an entry
                // even for a constellation that had none; files on disk are untouched.
                TAlmanac Alm = new TAlmanac();
                Alm.lSatType = Constellation;

                this._ConstellationAlmanac.Add(Constellation, Alm);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

    }
}
