/*
 * A singleton map from MarketLocation to MarketWaypoint, filled through AddTarget2Path and read
 * through GetTargetWayPoint.
 */
using System.Collections.Generic;
using LTComm;



    public class MarketPathData:Singleton<MarketPathData>
    {
        public Dictionary<MarketLocation,MarketWaypoint> MarketTargets = new Dictionary<MarketLocation, MarketWaypoint>(8);

        public static void AddTarget2Path(MarketLocation locate,MarketWaypoint target)
        {
            // Dictionary.Add throws if the location has already been registered.
            Instance.MarketTargets.Add(locate,target);
        }

        public static MarketWaypoint GetTargetWayPoint(MarketLocation location)
        {
            // The indexer throws KeyNotFoundException for a location that was never added.
            return Instance.MarketTargets[location];
        }
    
    }
