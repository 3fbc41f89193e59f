namespace Talnotor.DataTemplates
{
    // Where the nomad market stands (Location = lat, lon) and when (ms epoch).
    public class NomadMarketInfo
    {
        public float[] Location { get; set; }
        public long DateBegin { get; set; }
        public long DateEnd { get; set; }
        public float Radius { get; set; }
    }
}
