/*
 * Loads a Live2D model from the moc asset once, binds each texture to the slot matching its array
 * index, and on every frame positions, updates and draws it through this object's transform.
 * ExecuteInEditMode lets it draw in the editor too, and destroying the component shuts Live2D
 * down.
 */
using live2d;
using UnityEngine;

[ExecuteInEditMode]
public class RealModel : MonoBehaviour
{
    public TextAsset mocFile;
    public TextAsset physicsFile;

    public Texture2D[] textureFiles;

    private Live2DModelUnity live2DModel;
    private Matrix4x4 live2DCanvasPos;

    // Use this for initialization
    void Start()
    {
        // A model that is already loaded means setup has run, so the model and its textures are
        // not loaded a second time.
        if (live2DModel != null)
            return;

        Live2D.init();

        live2DModel = Live2DModelUnity.loadModel(mocFile.bytes);

        live2DModel.setRenderMode(1);

        for (int i = 0; i < textureFiles.Length; i++)
        {
            live2DModel.setTexture(i, textureFiles[i]);
        }

        float modelWidth = live2DModel.getCanvasWidth();

        // Both axes span 0 to the canvas width, with y flipped so canvas y 0 is the top; with
        // width 1000, canvas point (0,0) maps to the top-left and (1000,1000) to the bottom-right.
        live2DCanvasPos = Matrix4x4.Ortho(0, modelWidth, modelWidth, 0, -50.0f, 50.0f);

        live2DModel.update();
    }

    void Update()
    {
        if (live2DModel == null) return;


        // Points pass through the canvas projection first and then the transform, so moving or
        // scaling the object moves the model.
        live2DModel.setMatrix(transform.localToWorldMatrix * live2DCanvasPos);

        live2DModel.update();

        live2DModel.draw();
    }

    /// <summary>
    /// Live2D の終了処理
    /// </summary>
    public void OnDestroy()
    {
        Debug.Log("OnDestroy RealModel");
        Live2D.dispose();
    }
}
