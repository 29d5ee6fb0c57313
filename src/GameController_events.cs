/*
 * Holds the run's state fields and the delegates through which the controller announces each stage
 * of a run, from setup and ball appearance through music choice, pickups, checkpoints and shields
 * to the end and scene exit.
 */
using System;
using UnityEngine;

public partial class GameController : MonoBehaviour, IInputListener
{
    [HideInInspector]
    public GameState state;

    /// <summary>
    /// Each delegate starts as an empty lambda, so invoking it with no subscribers does nothing
    /// instead of throwing.
    /// </summary>
    public Action onInitialized = () => { };
    public Action<CharacterId> onBallAppeared = (CharacterId id) => { };
    public Action onGameStarted = () => { };
    public Action<bool> onGameEnded = (bool success) => { };

    [HideInInspector]
    public MusicSelectState musicSelectState;
    public Action onBeginMusicSelect = () => { };
    public Action<MusicType> onMusicSelected = (MusicType music) => { };

    public Action<TileData> onPickup = (TileData td) => { };

    public Action onBallKilled = () => { };
    public Action onBallFinished = () => { };
    public Action<TileData> onCheckpoint = (TileData checkpoint) => { };

    public Action<ShieldToggleGraphics> onShieldPackSelection = (ShieldToggleGraphics pack) => { };
    public Action onRefreshShieldCounter = () => { };
    public Action onShieldUsed = () => { };

    public Action onLevelBuilt = () => { };
    public Action onGameWillExit = () => { };
}
