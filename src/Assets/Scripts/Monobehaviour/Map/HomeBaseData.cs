using GameSparks.Core;
using Talnotor.Extensions.GSHelpers;
using UnityEngine;

namespace Talnotor.DataTemplates
{
    // Personal is the player's own base; Raid the squad's base in party mode. Sent as the int "type".
    public enum EBaseType
    {
        Personal = 0,
        Raid = 1
    }

    // A base as the server sends it: {type, basePosition{x: lat, y: lon}, baseRadius, movesLeft, moveCost}; without a position it is not set yet.
    public class HomeBaseData
    {
        public EBaseType Type { get; private set; }
        public Vector2d Position { get; private set; }
        public bool IsValid { get; private set; }
        public int MovesLeft { get; private set; }
        public int MoveCost { get; private set; }
        public float Radius { get; private set; }

        public HomeBaseData()
        {
        }

        public HomeBaseData(GSData data)
        {
            Parse(data);
        }

        public void Parse(GSData data)
        {
            if (data == null)
            {
                return;
            }

            Type = (EBaseType)GSHelper.GetInt(data, "type", (int)Type);
            MovesLeft = GSHelper.GetInt(data, "movesLeft", MovesLeft);
            MoveCost = GSHelper.GetInt(data, "moveCost", MoveCost);
            Radius = GSHelper.GetFloat(data, "baseRadius", Radius);

            GSData position = data.GetGSData("basePosition");
            if (position != null && position.ContainsKey("x") && position.ContainsKey("y"))
            {
                Position = new Vector2d(GSHelper.GetDouble(position, "x", 0), GSHelper.GetDouble(position, "y", 0));
                IsValid = true;
            }
        }
    }
}
