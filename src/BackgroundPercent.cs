/*
 * Shows daily-challenge progress as a percentage, computed from the index of the last tile landed
 * on relative to the level's tile count. It subscribes to the game controller's initialization and
 * only then hooks tile-jump and game-end events, and only in daily-challenge mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundPercent : MonoBehaviour
{
    public Text text;

    /// <summary>
    /// Holds 100 until initialization replaces it with the level's first-dimension tile count.
    /// </summary>
    private int levelLenght = 100;

    private void Start()
    {
        GameController.Instance.onInitialized += OnGameInitialized;
    }

    private void OnGameInitialized()
    {
        text.gameObject.SetActive(GameController.Instance.IsDailyChallenge);
        if (GameController.Instance.IsDailyChallenge)
        {
            GameController.Instance.levelController.onJumpedOnTile += OnJumpedOnTile;
            GameController.Instance.onGameEnded += OnGameEnded;

            // For example, 200 tiles and a landing on tile index 50 gives RoundToInt(50 / 200 *
            // 100) = 25%.
            levelLenght = GameController.Instance.levelController.level.data.tiles.GetLength(0);

            RefreshProgress(0);
        }
    }

    private void OnGameEnded(bool success)
    {
        if (success)
        {
            // Forces 100% on success, since the last tile index jumped on may round to less.
            text.text = "100%";
        }
    }

    private void OnJumpedOnTile(Tile tile)
    {
        RefreshProgress(tile.data.position.index);
    }

    private void RefreshProgress(int tileIndex)
    {
        int progress = Mathf.RoundToInt((float)tileIndex / levelLenght * 100f);
        text.text = progress + "%";
    }
}
