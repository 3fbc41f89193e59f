/*
 * Parses factory upgrades into three dictionaries keyed by upgrade id, one each for the robot,
 * item and player targets. ParseInner walks targetFields, reads the list stored under that
 * target's field name inside the "data" object, builds an UpgradeData from each non-null entry and
 * files it by its Id.
 */
using System.Collections.Generic;
using GameSparks.Core;
using Talnotor.DataTemplates;

namespace Talnotor.Responses
{
    /// <summary>
    /// Response schema for factory_get_upgrades.
    /// </summary>
    public class FactoryGetUpgradesResponse : TalnotorResponse<FactoryGetUpgradesResponse>
    {
        /// <summary>
        /// A wrapper for the fields.
        /// </summary>
        private static readonly IDictionary<EUpgradeTarget, string> targetFields =
            new Dictionary<EUpgradeTarget, string>
            {
                { EUpgradeTarget.robot, "robots" },
                { EUpgradeTarget.item, "items" },
                { EUpgradeTarget.player, "players" }
            };


        /// <summary>
        /// Pre-filled with an empty dictionary for each of these three targets, so a lookup by any
        /// of them succeeds even when the server sent no upgrades for it.
        /// </summary>
        public IDictionary<EUpgradeTarget, IDictionary<EUpgradeId, UpgradeData>> Upgrades =
            new Dictionary<EUpgradeTarget, IDictionary<EUpgradeId, UpgradeData>>
            {
                { EUpgradeTarget.robot, new Dictionary<EUpgradeId, UpgradeData>() },
                { EUpgradeTarget.item, new Dictionary<EUpgradeId, UpgradeData>() },
                { EUpgradeTarget.player, new Dictionary<EUpgradeId, UpgradeData>() }
            };

        /// <summary>
        /// Default constructor.
        /// </summary>
        public FactoryGetUpgradesResponse()
        {
        }

        /// <summary>
        /// Parses the data.
        /// </summary>
        protected override FactoryGetUpgradesResponse ParseInner(GSData data)
        {
            base.ParseInner(data);

            GSData upgradesContainer = data.GetGSData("data");

            // fetching lists of upgrades
            foreach (var upgradeTarget in targetFields)
            {
                upgradesContainer.GetGSDataList(upgradeTarget.Value);

                var currentTargetUpgradesList = Upgrades[upgradeTarget.Key];
                foreach (GSData upgrade in upgradesContainer.GetGSDataList(upgradeTarget.Value))
                {
                    if (upgrade != null)
                    {
                        var upgradeData = new UpgradeData(upgrade);
                        // Add throws ArgumentException when two entries of one target share an Id;
                        // the same Id under different targets is fine.
                        currentTargetUpgradesList.Add(upgradeData.Id, upgradeData);
                    }
                }
            }

            return this;
        }
    }
}
