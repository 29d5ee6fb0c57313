using UnityEngine;
using UnityEngine.UI;

public class BackgroundShaderController : MonoBehaviour
{
    public float backgroundMovement;
    public float foregroundMovement;
    public float backgroundScale;
    public float foregroundScale;

    private float screenWidth;
    private float screenHeight;
    private float maxCameraHeight;
    private RectTransform rectTransform;
    private CameraController cameraController;
    private Material sharedMaterial;

    public int numberOfLanes = 3;

    public void Initialize()
    {
        rectTransform = GetComponent<RectTransform>();
        if (GameController.Instance != null)
        {
            cameraController = GameController.Instance.cameraController;
        }
        sharedMaterial = GetComponent<Image>().materialForRendering;

        maxCameraHeight = ConfigDatabase.Instance.levelConfig.tilesInOneLane * (numberOfLanes - 1) * ConfigDatabase.Instance.levelConfig.tileHeight;

        gameObject.SetActive(QualityManager.Instance.GetQuality().showBackground);
    }

    private void LateUpdate()
    {
        if (GameController.Instance == null || GameController.Instance.state == GameState.Uninitialized)
        {
            return;
        }


        screenWidth = rectTransform.rect.width;
        screenHeight = rectTransform.rect.height;

        PositionBackground("_ForegroundTex", foregroundMovement, foregroundScale, 2f);
        PositionBackground("_BackgroundTex", backgroundMovement, backgroundScale, 1f);
    }

    private void PositionBackground(string param, float movementMultiplier, float scale, float xscale = 1f) {
    // Calculate the new position along the X-axis
    float x = cameraController.RawPosition.x / 1000f * movementMultiplier / xscale;
    
    // Calculate the new offset along the Y-axis based on the Y camera position
    float yOffset = Mathf.Lerp(0f, 1f - scale, Mathf.InverseLerp(0, maxCameraHeight, cameraController.RawPosition.y));
    
    // Repeat the X offset to avoid the background shifting when the camera keeps going right
    x = Mathf.Repeat(x, 1f);

    // Calculate the new scale along the X-axis based on the aspect ratio and quadrant scale
    float newScaleX = screenWidth / screenHeight * scale / xscale;

    // Update the shader params to achieve the parallax effect
    sharedMaterial.SetTextureOffset(param, new Vector2(x, yOffset));
    sharedMaterial.SetTextureScale(param, new Vector2(newScaleX, scale));
    }

}
