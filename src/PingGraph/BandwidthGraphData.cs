/*
 * Holds one bandwidth sample with the time it was taken, kept in public fields so serializers can
 * read and write it.
 */
using System;

namespace PingGraph
{
    [Serializable]
    public class BandwidthGraphData
    {
        public BandwidthGraphData() { }
        public BandwidthGraphData(double newBandwidth, DateTime newWhen)
        {
            bandwidth = newBandwidth;
            when = newWhen;
        }
        public double bandwidth;
        public DateTime when;
    }
}
