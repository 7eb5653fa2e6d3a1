// A stand-in for the game's server: the missions and their rewards, read from the game's own mission data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn;

internal class Mission
{
    public int id;
    // (item, quantity) pairs.
    public List<int[]> rewards;
}

// A claim names only the mission, so what it is worth comes from the table the client shows: GameInformation's
// ordered and daily missions, read from the game's Resources folder that ships beside the program
// (AppContext.BaseDirectory/Resources). The ordered missions come in the client's order.
internal static class Missions
{
    static readonly Lazy<List<Mission>[]> table = new Lazy<List<Mission>[]>(() =>
    {
        JObject info = Read("GameInformation.prefab");
        return new[] { Load(info.SelectToken("$..missionInfos")), Load(info.SelectToken("$..dailyMissionInfos")) };
    });

    public static List<Mission> Ordered { get { return table.Value[0]; } }

    public static Mission Find(string id)
    {
        return table.Value[0].Concat(table.Value[1]).FirstOrDefault(m => m.id.ToString() == id);
    }

    static List<Mission> Load(JToken assets)
    {
        return assets.Select(a => Read((string)a["$asset"])).Select(m => new Mission
        {
            id = (int)m["id"],
            rewards = m["rewards"].Select(r => new[] { Item.Names[(string)Read((string)r["rewardItem"]["$asset"])["id"]], (int)r["numberOfRewardItem"] }).ToList()
        }).ToList();
    }

    // A data file of the game's Resources folder (the league's prize table is read with it too).
    public static JObject Read(string path)
    {
        return JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json")));
    }
}
