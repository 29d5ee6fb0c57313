/*
 * Rebuilds the level grid for one pack. Existing LevelButton children are destroyed, then one tile
 * per level resource is created under the grid layout and set up from saved points, stars,
 * percentage and unlock state. Returns the first tile's GameObject, or null for a pack with no
 * levels.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelGrid : MonoBehaviour
{

    public LevelButton levelButtonprefab;

    public GridLayoutGroup gridLayout;

    public GameObject ShowLevelPack(LevelSelectGui levelSelectGui, int packNumber, LevelPack levelPack, bool waitForAnim)
    {
        Clear();
        
        GameObject firstLevelButton = null;

        for (int i = 0; i < levelPack.levelResources.Length; i++)
        {
            int points = SaveManager.Instance.GetLevelProgress(packNumber, i).pointsCollected;
            int totalPoints = ConfigDatabase.Instance.pointsConfig.TotalPoints;
            int stars = SaveManager.Instance.GetCollectedStarsForLevel(packNumber, i);
            SaveData.LevelProgressSave save = SaveManager.Instance.GetLevelProgress(packNumber, i);
            // The saved fraction becomes a whole percentage: 0.374 gives 37.
            int percent = Mathf.RoundToInt(100 * save.percent);
            bool locked = !SaveManager.Instance.IsLevelUnlocked(packNumber, i);

            LevelButton button = Instantiate(levelButtonprefab);

            button.transform.SetParent(gridLayout.transform);
            // The unit scale set after parenting is temporary; Setup's scale-up coroutine sets it
            // back to zero before it animates.
            button.transform.localScale = Vector3.one;
            button.Setup(levelSelectGui, levelPack.levelResources[i], packNumber, i, points, totalPoints, stars, locked, percent, waitForAnim);

            if (i == 0)
            {
                firstLevelButton = button.gameObject;
            }
        }
        return firstLevelButton;
    }

    private void Clear()
    {
        LevelButton[] oldButtons = gameObject.GetComponentsInChildren<LevelButton>();
        foreach (LevelButton item in oldButtons)
        {
            Destroy(item.gameObject);
        }
    }
}
