/*
 * Moves the ball between level tiles along curves chosen by action type. The ball is placed by the
 * beat fraction t of the current beat. Action records a move as either the step path or, after the
 * beat, a jump path that Update blends in over stepJumpLerpTime. Kill, pickup and checkpoint
 * events are queued with a t threshold and fire from Update once t reaches it. Awake needs the
 * game controller and databases ready, Initialize must run before moves, and Increment commits the
 * target tile as the current tile once a move completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pairs an action type with the beat index it belongs to.
/// </summary>
public struct BallAction
{
    public BallActionType action;
    public int beatIndex;

    public BallAction(BallActionType action, int beatIndex)
    {
        this.action = action;
        this.beatIndex = beatIndex;
    }
}

public class Ball : MonoBehaviour
{
    public BallCurves curvesPrefab;
    public SplashController splashPrefab;

    public float splashEndAnimationDistance = 100f;

    public float splashEndAnimationTime = 10f;

    /// <summary>
    /// Duration of the blend from the step path to a jump path, measured on the beat controller's
    /// clock; values at or below 0.01 switch instantly.
    /// </summary>
    public float stepJumpLerpTime = 0.15f;

    /// <summary>
    /// Starts as an empty delegate so invoking it with no subscribers is still valid.
    /// </summary>
    public System.Action onBallBlink = () => { };

    /// <summary>
    /// lineX is the smoothed on-screen x of the ball, while lineY is the straight-line y of the
    /// step path without the bounce curve.
    /// </summary>
    [HideInInspector] public float lineX;
    [HideInInspector] public float lineY;

    private Position currentPosition;
    /// <summary>
    /// Target tile of the move in progress; CalculateParams reads it for endCoords, so it must be
    /// set before params are computed.
    /// </summary>
    private Position nextPosition;

    private BallCurves curves;
    private float beatLength;
    private float startTime;

    /// <summary>
    /// True after an after-beat Action, which makes Update blend from stepParams toward jumpParams
    /// instead of following stepParams alone.
    /// </summary>
    private bool stepJumpLerpNeeded = false;
    private float stepJumpLerpStartTime;

    /// <summary>
    /// One move: the curve to follow, its height multiplier, and the straight-line start and end in
    /// local coordinates.
    /// </summary>
    private struct BallParams
    {
        public BallActionType currentAction;
        public float curveMultiplier;

        public Vector3 startCoords;
        public Vector3 endCoords;

        public override string ToString()
        {
            return string.Format(
                "BallParams action: {0}, startCoords: {1}, endCoords {2}",
                currentAction,
                startCoords,
                endCoords
            );
        }
    }

    private BallParams stepParams;
    private BallParams jumpParams;

    private struct BallMovement
    {
        public float lineX;
        public float lineY;
        public float curveY;
    }

    /// <summary>
    /// Unsmoothed target position from the previous frame, averaged with the current target to
    /// smooth motion.
    /// </summary>
    private Vector3 previousCoords;

    /// <summary>
    /// Once a kill is scheduled, Action and SetWillBeKilled ignore calls whose index differs from
    /// killAtIndex.
    /// </summary>
    private bool willBeKilled = false;
    public bool WillBeKilled => willBeKilled;

    private int killAtIndex;
    private float killAtT;

    /// <summary>
    /// Pending pickup, fired once t reaches pickupAtT within the current beat.
    /// </summary>
    private TileData willPickUp;
    private float pickupAtT;

    /// <summary>
    /// Pending checkpoint, fired once t reaches checkpointAtT within the current beat.
    /// </summary>
    private TileData willCheckpoint;
    private float checkpointAtT;

    private Image ballSprite;
    private Animator animator;
    private BallSpriteAnimation spriteAnimation;

    /// <summary>
    /// Time ranges of the selected music in which the sprite sings, taken from the audio database
    /// in Awake.
    /// </summary>
    private List<AudioDatabase.SingSection> singSections;
    private int logCounter = 0;

    private void Awake()
    {
        curves = Instantiate(curvesPrefab);
        curves.transform.parent = this.transform;

        ballSprite = GetComponentInChildren<Image>();
        animator = GetComponentInChildren<Animator>();
        spriteAnimation = GetComponentInChildren<BallSpriteAnimation>();

        var musicType = SaveManager.Instance.GetSelectedMusic();
        singSections = AudioDatabase.Instance.GetAudioData(musicType).singSections;

        GameController.Instance.onShieldUsed += OnShieldUsed;
    }

    public void Initialize(CharacterId id, Position initialPosition)
    {
        currentPosition = initialPosition;
        nextPosition = initialPosition;

        // Start and end coordinates are equal, so the ball rests on its first tile; with tileWidth
        // 100, tileHeight 50, index 3 and height 2 this is (300, 100, 0).
        stepParams.startCoords = new Vector3(
            ConfigDatabase.Instance.levelConfig.tileWidth * initialPosition.index, 
            ConfigDatabase.Instance.levelConfig.tileHeight * initialPosition.height, 0
        );
        stepParams.endCoords = stepParams.startCoords;

        previousCoords = stepParams.startCoords;
        lineX = stepParams.startCoords.x;
        lineY = stepParams.startCoords.y;

        var prefabConfig = Database.Instance.GetBallPrefab(id);
        var resourceName = prefabConfig.spriteResourceName;

        spriteAnimation.Initialize(resourceName);
        StartCoroutine(BlinkCoroutine());
    }

    public void Appear() {
        animator.SetTrigger("appear");
    }

    /// <summary>
    /// Runs until the coroutine is stopped, waiting a random 1 to 3 seconds between blinks.
    /// </summary>
    private IEnumerator BlinkCoroutine() {
        while (true) {
            yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 3f));
            onBallBlink();
            spriteAnimation.Blink();
        }
    }

    private void OnShieldUsed() {
        // Plays the glow only during play, so a shield used in another state shows nothing.
        if (GameController.Instance.state != GameState.Playing) {
            return;
        }
        animator.Play("Glow", 0, 0);
    }

    public Position GetPosition()
    {
        return currentPosition;
    }

    private void Update()
    {
        var tileHeight = ConfigDatabase.Instance.levelConfig.tileHeight;
        var currentTime = BeatController.Instance.CurrentTime;

        // check singing
        var singingNow = false;
        // Sings while the current time is strictly inside any sing section.
        for (int i = 0; i < singSections.Count; i++)
        {
            singingNow = singingNow || singSections[i].start < currentTime && singSections[i].end > currentTime;
        }
        if (singingNow)
        {
            spriteAnimation.Sing();
        } else {
            spriteAnimation.ShutUp();
        }

        // Fraction of the current beat, clamped to 0..1; startTime 10, beatLength 0.5 and time
        // 10.25 give t = 0.5.
        var t = Mathf.InverseLerp(startTime, startTime + beatLength, GameController.Instance.beatController.CurrentTime);

        // The ball sits at the rest offset below its line, and at the bouncing offset only while
        // playing.
        var ballVerticalOffset = GameController.Instance.ballController.restVerticalOffset;
        if (GameController.Instance.state == GameState.Playing) {
            ballVerticalOffset = GameController.Instance.ballController.bouncingVerticalOffset;
        }

        // Curve output is in tile units, so it is scaled by tileHeight before being added to the
        // line y.
        var step = CalculateMovement(stepParams, t);
        var stepValue = new Vector3(step.lineX, step.lineY + step.curveY * tileHeight - ballVerticalOffset, 0);
        Vector3 value = stepValue;

        if (stepJumpLerpNeeded)
        {
            var jump = CalculateMovement(jumpParams, t);
            var jumpValue = new Vector3(jump.lineX, jump.lineY + jump.curveY * tileHeight - ballVerticalOffset, 0);

            // With stepJumpLerpTime 0.15, the ball is halfway between the two paths 0.075 after
            // the blend starts.
            var lerpT = Mathf.InverseLerp(stepJumpLerpStartTime, stepJumpLerpStartTime + stepJumpLerpTime, GameController.Instance.beatController.CurrentTime);
            if (stepJumpLerpTime <= 0.01f) {
                value = jumpValue;
            } else {
                value = Lerp(stepValue, jumpValue, lerpT);
            }
        } else {
            // Kept at the latest frame's time while no jump is pending, so a blend starts from the
            // frame just before jumpParams took over.
            stepJumpLerpStartTime = GameController.Instance.beatController.CurrentTime;
            value = stepValue;
        }

        // Places the ball midway between the last and the current target; targets (0,0,0) then
        // (10,0,0) put it at (5,0,0).
        transform.localPosition = Vector3.Lerp(previousCoords, value, 0.5f);
        previousCoords = value;

        lineX = transform.localPosition.x;
        lineY = step.lineY;

        if (GameController.Instance.state == GameState.Playing) {
            // Spins the sprite 80 degrees per second about the back axis during play.
            ballSprite.transform.Rotate(Vector3.back, 80 * Time.deltaTime);
        }

        // Asks the game controller to kill the ball once the scheduled point of the beat is
        // reached.
        if (willBeKilled && t >= killAtT)
        {
            GameController.Instance.KillBall();
            spriteAnimation.ShutUp();
        }
        

        if (willPickUp != null && t >= pickupAtT)
        {
            PickUpNow();
        }

        if (willCheckpoint != null && t >= checkpointAtT)
        {
            CheckpointNow();
        }
        
        if (GameController.Instance.state == GameState.Playing) {
            // Squashes the ball vertically along the boing curve over each beat.
            this.transform.localScale = new Vector3(1f, curves.boingScaleCurve.Evaluate(t), 1);
        }


    }

    /// <summary>
    /// Evaluates one path at t: line x and y are lerped from start to end, and curveY is the
    /// action's curve value times its multiplier.
    /// </summary>
    private BallMovement CalculateMovement(BallParams ballParams, float t) {
        BallMovement ballMovement; 
        ballMovement.curveY = curves.GetCurve(ballParams.currentAction).Evaluate(t) * ballParams.curveMultiplier;
        ballMovement.lineX = Mathf.Lerp(ballParams.startCoords.x, ballParams.endCoords.x, t);
        ballMovement.lineY = Mathf.Lerp(ballParams.startCoords.y, ballParams.endCoords.y, t); 
        return ballMovement;
    }

    private void endSplashAnimation(Image mainSplash) {
        StartCoroutine(StartSplashEndAnimation(mainSplash));
    }

    private Vector3 Lerp(Vector3 from, Vector3 to, float t) {
        return new Vector3(Mathf.Lerp(from.x, to.x, t), Mathf.Lerp(from.y, to.y, t), Mathf.Lerp(from.z, to.z, t));
    }

    /// <summary>
    /// Slides the ball sprite and the splash's parent down by splashEndAnimationDistance over
    /// splashEndAnimationTime; with 100 and 10, after 5 seconds both are 50 units lower.
    /// </summary>
    private IEnumerator StartSplashEndAnimation(Image main)
    {
        yield return null;
        // Disables the sprite's animator after one frame so it no longer drives the sprite while
        // the coroutine moves it.
        ballSprite.GetComponent<Animator>().enabled = false;

        var startTime = Time.time;
        var endTime = startTime + splashEndAnimationTime;

        var mainParent = main.transform.parent.gameObject;
        var ballStartPoz = ballSprite.transform.position;

        var ballEndPoz = ballStartPoz - Vector3.up * splashEndAnimationDistance;
        var mainStartPoz = mainParent.transform.position;
        var mainEndPoz = mainStartPoz - Vector3.up * splashEndAnimationDistance;

        while (true)
        {
            var t = Mathf.InverseLerp(startTime, endTime, Time.time);
            ballSprite.transform.position = Lerp(ballStartPoz, ballEndPoz, t);
            mainParent.transform.position = Lerp(mainStartPoz, mainEndPoz, t);

            // Stops after the frame in which t reaches 1, so the final position is exactly the end
            // position.
            if (t >= 1f) {
                break;
            } else {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Records a move: afterBeat true stores it as the jump path to blend into, otherwise it
    /// replaces the step path and cancels any blend.
    /// </summary>
    public void Action(BallActionType action, int startIndex, int targetIndex, int targetHeight, float beatTime, float beatLength, bool afterBeat)
    {
        // Plays the ouch face for every real move during play, except for None and FallDown.
        if (GameController.Instance.state == GameState.Playing && action != BallActionType.None && action != BallActionType.FallDown) {
            spriteAnimation.Ouch();
        }
        

        // Keeps the ball on its doomed move, ignoring moves that start elsewhere once a kill is
        // scheduled.
        if (willBeKilled && killAtIndex != startIndex)
        {
            return;
        }

        startTime = beatTime;
        this.beatLength = beatLength;

        // Set before CalculateParams, which reads nextPosition for the end coordinates.
        nextPosition.index = targetIndex;
        nextPosition.height = targetHeight;

        if (afterBeat) {
            jumpParams = CalculateParams(action, startIndex, targetHeight);
            stepJumpLerpNeeded = true;
        } else {
            stepParams = CalculateParams(action, startIndex, targetHeight);
            stepJumpLerpNeeded = false;
        }
        
    }

    /// <summary>
    /// Start x comes from startIndex but start y from currentPosition.height, which only changes in
    /// Increment.
    /// </summary>
    private BallParams CalculateParams(BallActionType action, int startIndex, int targetHeight) {
        BallParams ballParams;
        ballParams.currentAction = action;
        // Height gaps of 0 or 1 give multiplier 1, 8 or more give 6, and a gap of 4 gives 1 + 5 ×
        // 3/7 ≈ 3.14.
        ballParams.curveMultiplier = Mathf.Lerp(1, 6, Mathf.InverseLerp(1, 8, Mathf.Abs(currentPosition.height - targetHeight)));
        if (action == BallActionType.SpringNow)
        {
            ballParams.curveMultiplier *= 0.4f;
        }

        ballParams.startCoords = new Vector3(
            ConfigDatabase.Instance.levelConfig.tileWidth * startIndex, 
            ConfigDatabase.Instance.levelConfig.tileHeight * currentPosition.height, 0
        );
        ballParams.endCoords = new Vector3(
            ConfigDatabase.Instance.levelConfig.tileWidth * nextPosition.index, 
            ConfigDatabase.Instance.levelConfig.tileHeight * nextPosition.height, 0
        );
        return ballParams;
    }

    /// <summary>
    /// A scheduled kill can only be changed or cancelled by a call for the same index.
    /// </summary>
    public void SetWillBeKilled(bool willBeKilled, int killAtIndex, float killAtT = 0)
    {
        if (this.willBeKilled && this.killAtIndex != killAtIndex)
        {
            return;
        }

        this.willBeKilled = willBeKilled;
        this.killAtIndex = killAtIndex;
        this.killAtT = killAtT;
    }

    /// <summary>
    /// Call after a move finishes so the next CalculateParams starts from the new height.
    /// </summary>
    public void Increment()
    {
        currentPosition.index = nextPosition.index;
        currentPosition.height = nextPosition.height;
    }

    public void StartPlaying() {
        animator.SetTrigger("play");
    }

    public void Kill()
    {
        // Disabling the component stops Update, so the ball no longer follows beat paths.
        enabled = false;

        transform.localScale = Vector3.one;
        ballSprite.transform.localScale = Vector3.one;

        var splash = Instantiate(splashPrefab);
        splash.endAnimationEvent += endSplashAnimation;
        splash.transform.SetParent(ballSprite.transform);
        splash.transform.localPosition = Vector3.zero;
        // The same random angle between 330 and 380 degrees is applied to both splash parts.
        float angle = UnityEngine.Random.Range(330f, 380f);
        splash.main.transform.Rotate(Vector3.back, angle);
        splash.small.transform.Rotate(Vector3.back, angle);
        // Moves the splash to the sprite's grandparent while keeping its world position, and
        // places it first among its siblings.
        splash.transform.SetParent(splash.transform.parent.parent, true);
        splash.transform.SetAsFirstSibling();
        spriteAnimation.Kill();

        animator.SetTrigger("kill");
    }

    public void Finish() {
        enabled = false;
        // Snaps the ball to the exact tile coordinates of currentPosition, without bounce offset
        // or curve.
        transform.localPosition = new Vector3(
            ConfigDatabase.Instance.levelConfig.tileWidth * currentPosition.index, 
            ConfigDatabase.Instance.levelConfig.tileHeight * currentPosition.height, 0
        );
        transform.localScale = Vector3.one;
        ballSprite.transform.localScale = Vector3.one;
        ballSprite.transform.localRotation = Quaternion.identity;

        animator.SetTrigger("finish");
    }

    private void PickUpNow()
    {
        GameController.Instance.PickUp(willPickUp);
        willPickUp = null;
    }

    public void SetWillPickUp(TileData tileData, float pickupAtT = 0)
    {
        // Fires any pickup still pending first, so a new schedule never drops the earlier one.
        if (willPickUp != null)
        {
            PickUpNow();
        }

        willPickUp = tileData;
        this.pickupAtT = pickupAtT;
    }

    private void CheckpointNow()
    {
        GameController.Instance.SaveCheckpoint(willCheckpoint);
        willCheckpoint = null;
    }

    public void SetWillCheckpoint(TileData tileData, float checkpointAtT = 0)
    {
        // Fires any pending checkpoint first, so a new schedule never drops the earlier one.
        if (willCheckpoint != null)
        {
            CheckpointNow();
        }

        willCheckpoint = tileData;
        this.checkpointAtT = checkpointAtT;
    }

    
}

public class BallActionHelper

{
    /// <summary>
    /// Checks stair, spike, spring and then tube entrance; the first match decides, and any other
    /// tile is a Step.
    /// </summary>
    public static BallActionType GetActionForTile(LevelData data, Position position)
    {
        if (Obstacle.IsStair(data, position))
        {
            return BallActionType.JumpUp;
        }
        if (Obstacle.IsSpike(data, position))
        {
            return BallActionType.JumpForward;
        }
        if (Obstacle.IsSpring(data, position))
        {
            return BallActionType.SpringNext;
        }
        if (Obstacle.IsTubeEntrance(data, position))
        {
            return BallActionType.Slide;
        }
        return BallActionType.Step;
    }

    public static List<Position> GetOffsetForAction(BallActionType action)
    {
        // Capacity 4 matches JumpForward, the largest case; actions without a case, such as None
        // and FallDown, return an empty list.
        var res = new List<Position>(4);
        switch (action)
        {
            case BallActionType.Step:
                res.Add(new Position(0, 1));
                res.Add(new Position(1, 1));
                break;
            case BallActionType.JumpForward:
                res.Add(new Position(0, 1));
                res.Add(new Position(1, 1));
                res.Add(new Position(1, 2));
                res.Add(new Position(2, 1));
                break;
            case BallActionType.JumpUp:
                res.Add(new Position(0, 1));
                res.Add(new Position(1, 2));
                break;
            case BallActionType.SpringNext:
                res.Add(new Position(0, 1));
                res.Add(new Position(1, 1));
                break;
            case BallActionType.SpringNow:
                res.Add(new Position(0, 1));
                break;
            case BallActionType.Slide:
                res.Add(new Position(1, 0));
                break;
        }

        return res;
    }

    /// <summary>
    /// Returns Position(2, 0) for JumpForward and Position(1, 0) for every other action.
    /// </summary>
    public static Position GetTargetOffsetForAction(BallActionType action) {
        if (action == BallActionType.JumpForward) {
            return new Position(2, 0);
        } else {
            return new Position(1, 0);
        }
    }
}
