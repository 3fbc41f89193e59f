using GameSparks.Core;

namespace Talnotor.DataTemplates
{
    // A resource deposit; "resType" (or "subType") is its currency.
    public class MapResource : MapObject
    {
        public ECurrencyType ResType { get; protected set; }

        protected override void Parse(GSData data)
        {
            base.Parse(data);
            ResType = ReadEnum<ECurrencyType>(data, data.ContainsKey("resType") ? "resType" : "subType");
        }
    }

    // A building of the map: robot factory or charge station ("subType").
    public class MapStructure : MapObject
    {
        public EStructureType StructureType { get; protected set; }

        protected override void Parse(GSData data)
        {
            base.Parse(data);
            StructureType = ReadEnum<EStructureType>(data, "subType");
        }
    }

    public class MapNPC : MapObject
    {
    }
}
