using System.Collections.Generic;
using Talnotor.DataTemplates;
using Talnotor.Responses;

public delegate void GameDataGetPlayerDataAction(PlayerDataResponse playerData);

public delegate void GameDataGetPlayerProfileAction(PlayerProfile profile);

/// <summary>
/// The receiver in RoboticFactoryScreen allows a null list.
/// </summary>
public delegate void GameDataGetRobotsListAction(List<Robot> robots);
