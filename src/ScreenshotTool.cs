/*
 * When key is pressed, renders the main camera once into an offscreen texture of size pixels using
 * fov and the aspect ratio size.x / size.y. It then reads the pixels into a Texture2D, encodes
 * them as PNG, writes the file under Application.dataPath plus path with a timestamped name, and
 * restores the camera. Update only sets a flag, and the capture runs in LateUpdate.
 */
using UnityEngine;
using System.IO;

public class ScreenshotTool : MonoBehaviour
{
    public float fov = 50f;
    public Vector2 size = new Vector2( 2048f, 1152f );
    public KeyCode key = KeyCode.F12;
    public string path = "/../../../Screenshots/";
    
    bool screenshot;

    private void Start()
    {
        Destroy( gameObject );
    }

    private void Update()
    {
        if ( Input.GetKeyDown( key ) )
            screenshot = true;
    }

    private void LateUpdate()
    {
        if ( screenshot )
        {
			screenshot = false;

            // The previous aspect and fov are kept so the camera can be restored after the
            // capture.
            float aspectOld = Camera.main.aspect;
            float fovOld = Camera.main.fieldOfView;

			// set new
            Camera.main.aspect = size.x / size.y;
            Camera.main.fieldOfView = fov;

			// The third argument requests a 24-bit depth buffer for the offscreen render.
			RenderTexture renderTex = new RenderTexture( (int)size.x, (int)size.y, 24);
            if( renderTex == null ) 
            { 
                Debug.LogError( "Create RenderTexture " + size.x + "x" + size.y + "failed!");
                return; 
            } 
			
			// The camera draws into renderTex instead of the screen for the Render call below.
			Camera.main.targetTexture = renderTex;
			Texture2D pic = new Texture2D( (int)size.x, (int)size.y, TextureFormat.RGB24, false );
			if ( pic == null ) 
            { 
                Debug.LogError( "Create Texture2D " + size.x + "x" + size.y + "failed!" );
                return; 
            } 
			
			// render
			Camera.main.Render();
			
			// read render texture
			RenderTexture.active = renderTex;
			// ReadPixels copies from the active RenderTexture, which is why renderTex is made
			// active first.
			pic.ReadPixels( new Rect( 0, 0, size.x, size.y ), 0, 0 );
			
			// clean up
			Camera.main.targetTexture = null;
			// The camera target and the active texture are cleared before renderTex is released,
			// so nothing keeps using it.
			RenderTexture.active = null;
			renderTex.Release();
			Destroy( renderTex );

			// to png
            byte[] bytes = pic.EncodeToPNG();

            // clean up
            Destroy( pic );

            // create directory
            if ( !Directory.Exists( Application.dataPath + path ) )
                Directory.CreateDirectory( Application.dataPath + path );

            // create date string
            System.DateTime now = System.DateTime.Now;
            // Each part is zero-padded to at least two digits, giving a
            // year-month-day_hour-minute-second name that sorts by time.
            string date = now.Year.ToString( "00" ) + now.Month.ToString( "00" ) + now.Day.ToString( "00" )
                        + "_" + now.Hour.ToString( "00" ) + now.Minute.ToString( "00" ) + now.Second.ToString( "00" );

            // write screenshot
            File.WriteAllBytes( Application.dataPath + path + "Screenshot_" + date + ".png", bytes );

            // set back
            Camera.main.aspect = aspectOld;
            Camera.main.fieldOfView = fovOld;
        }
    }
}
