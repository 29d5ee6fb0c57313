/*
 * On ball death, moves a red circle animation to the ball's on-screen spot and plays it. The spot
 * is mapped from the game camera through screen space into the background camera's world, then
 * shifted by a fixed offset.
 */
using UnityEngine;

public class RedCircle : MonoBehaviour
{
    public Camera backgroundCamera;
    public Animation redCircle;

    private void Awake()
    {
        redCircle.gameObject.SetActive(false);
    }

    private void Start()
    {
        GameController.Instance.onBallKilled += OnBallKilled;
    }

    private void OnBallKilled() {
        var ballPoz = GameController.Instance.ballController.ball.transform.position;
        var cameraPoz = GameController.Instance.cameraController.gameCamera.WorldToScreenPoint(ballPoz);
        // Adds a fixed offset of (100, 50) in the background camera's world units.
        var poz = backgroundCamera.ScreenToWorldPoint(cameraPoz) + new Vector3(100, 50);
        redCircle.transform.position = poz;
        redCircle.gameObject.SetActive(true);
        redCircle.Play();
    }
}
