/*
 * start updates energy and takes the level's energy cost unless infinite energy is running,
 * remembers which case applied, then spends the chosen items. complete returns that cost for a
 * passed level started without infinite energy and raises the level's star and gold records in the
 * bonus map. It then updates tasks and saves progress and tasks. getGivenStars reports the new
 * stars from the last complete that found the level.
 */
using System;
using System.Xml;
using LitJson;
using utils;

namespace Server
{
    /// <summary>
    /// Bonus levels of the local server: start takes the energy and the chosen boosters,
    /// complete keeps the best gold and stars of the level in the bonus map.
    /// </summary>
    public class SBonusLevelLocation
    {
        /// <summary>
        /// Stars above the old record from the last complete whose level was in the bonus map.
        /// </summary>
        private int _givenStars;

        public void start(int levelId, string itemsList)
        {
            ISUser user = LocalServer.instance.user;
            // Energy is brought up to date before it is checked and reduced.
            user.updateEnergy();
            // Infinite energy is running while its end time is later than the current time.
            if (user.getInfinityEnegryTime() < LocalServer.instance.unixTime)
            {
                user.decEnergy(LocalServer.instance.gameXML.getLevelEnergy(levelId, true));
                user.lastLevelWasStartedWithInfiniteEnergy = false;
            }
            else
            {
                user.lastLevelWasStartedWithInfiniteEnergy = true;
            }

            SItem items = new SItem();
            items.useItems(itemsList);
            items.save();
        }

        public void complete(int levelId, int gold, JsonData tasksList, bool statusPassedLevel)
        {
            ISUser user = LocalServer.instance.user;
            ISProgress progress = LocalServer.instance.progress;
            // A passed level started with normal energy gets back what start took, so only failed
            // runs cost energy.
            if (statusPassedLevel && !user.lastLevelWasStartedWithInfiniteEnergy)
            {
                user.addEnergy(LocalServer.instance.gameXML.getLevelEnergy(levelId, true));
            }

            JsonData bonusMap = progress.getBonusMap();
            string key = SBonusLevelProgress.ID_KEY_PREFIX + levelId;
            if (bonusMap != null && bonusMap.hasOwnProperty(key))
            {
                JsonData level = bonusMap[key];
                XmlNode levelXml = LocalServer.instance.gameXML.getLocation(levelId.ToString(), true);
                // Stars come from the gold score only for a passed level; a failed run counts as 0
                // stars.
                int stars = statusPassedLevel ? progress.calculateStartsCount(levelXml, gold) : 0;
                int starRecord = JsonDataAdapter.toInt(level[SBonusLevelProgress.KEY_STAR_RECORD]);
                // Only stars above the record count as new. With record 2, 3 stars gives 1 and 1
                // star gives 0, and the record stays at least 2.
                _givenStars = Math.Max(0, stars - starRecord);
                level[SBonusLevelProgress.KEY_STAR_RECORD] = Math.Max(stars, starRecord);
                // The gold record also only grows, to the larger of the new and stored gold.
                level[SBonusLevelProgress.KEY_GOLD_RECORD] = Math.Max(gold, JsonDataAdapter.toInt(level[SBonusLevelProgress.KEY_GOLD_RECORD]));
                progress.setBonusMap(bonusMap);
            }

            STask task = new STask();
            task.updateTasks(tasksList);
            // Progress is saved after the tasks are updated, and both are stored in the same
            // complete call.
            progress.save();
            task.save();
        }

        public int getGivenStars()
        {
            return _givenStars;
        }
    }
}
