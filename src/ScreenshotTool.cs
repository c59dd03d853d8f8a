/*
 * When key is pressed, renders the main camera once into an offscreen texture of size pixels using
 * fov and the aspect ratio size.x / size.y. It then reads the pixels into a Texture2D, encodes
 * them as PNG, writes the file under Application.dataPath plus path with a timestamped name, and
 * restores the camera. Update only sets a flag, and the capture runs in LateUpdate.
 */
using System.IO;

public class ScreenshotTool : UnityEngine.MonoBehaviour
{
    public float fov = 50f;
    public UnityEngine.Vector2 size = new UnityEngine.Vector2( 2048f, 1152f );
    public UnityEngine.KeyCode key = UnityEngine.KeyCode.F12;
    public string path = "/../../../Screenshots/";
    
    bool screenshot;

    private void Start()
    {
        Destroy( gameObject );
    }

    private void Update()
    {
        if ( UnityEngine.Input.GetKeyDown( key ) )
            screenshot = true;
    }

    private void LateUpdate()
    {
        if ( screenshot )
        {
			screenshot = false;

            // The previous aspect and fov are kept so the camera can be restored after the
            // capture.
            float aspectOld = UnityEngine.Camera.main.aspect;
            float fovOld = UnityEngine.Camera.main.fieldOfView;

			// set new
            UnityEngine.Camera.main.aspect = size.x / size.y;
            UnityEngine.Camera.main.fieldOfView = fov;

			// The third argument requests a 24-bit depth buffer for the offscreen render.
			UnityEngine.RenderTexture renderTex = new UnityEngine.RenderTexture( (int)size.x, (int)size.y, 24);
            if( renderTex == null ) 
            { 
                UnityEngine.Debug.LogError( "Create RenderTexture " + size.x + "x" + size.y + "failed!");
                return; 
            } 
			
			// The camera draws into renderTex instead of the screen for the Render call below.
			UnityEngine.Camera.main.targetTexture = renderTex;
			UnityEngine.Texture2D pic = new UnityEngine.Texture2D( (int)size.x, (int)size.y, UnityEngine.TextureFormat.RGB24, false );
			if ( pic == null ) 
            { 
                UnityEngine.Debug.LogError( "Create Texture2D " + size.x + "x" + size.y + "failed!" );
                return; 
            } 
			
			// render
			UnityEngine.Camera.main.Render();
			
			// read render texture
			UnityEngine.RenderTexture.active = renderTex;
			// ReadPixels copies from the active RenderTexture, which is why renderTex is made
			// active first.
			pic.ReadPixels( new UnityEngine.Rect( 0, 0, size.x, size.y ), 0, 0 );
			
			// clean up
			UnityEngine.Camera.main.targetTexture = null;
			// The camera target and the active texture are cleared before renderTex is released,
			// so nothing keeps using it.
			UnityEngine.RenderTexture.active = null;
			renderTex.Release();
			Destroy( renderTex );

			// to png
            byte[] bytes = pic.EncodeToPNG();

            // clean up
            Destroy( pic );

            // create directory
            if ( !Directory.Exists( UnityEngine.Application.dataPath + path ) )
                Directory.CreateDirectory( UnityEngine.Application.dataPath + path );

            // create date string
            System.DateTime now = System.DateTime.Now;
            // Each part is zero-padded to at least two digits, giving a
            // year-month-day_hour-minute-second name that sorts by time.
            string date = now.Year.ToString( "00" ) + now.Month.ToString( "00" ) + now.Day.ToString( "00" )
                        + "_" + now.Hour.ToString( "00" ) + now.Minute.ToString( "00" ) + now.Second.ToString( "00" );

            // write screenshot
            File.WriteAllBytes( UnityEngine.Application.dataPath + path + "Screenshot_" + date + ".png", bytes );

            // set back
            UnityEngine.Camera.main.aspect = aspectOld;
            UnityEngine.Camera.main.fieldOfView = fovOld;
        }
    }
}
