using UnityEngine;

/// <summary>
/// Fades this object's AudioSource from silent to volumeMax linearly over time seconds and then
/// removes itself; with time 2, the volume is half of volumeMax after one second.
/// </summary>
public class AutoAudioFadeIn : MonoBehaviour
{
    public float time = 1f;
    public float volumeMax = 1f;

    float speed;
    float counter;

    private void Awake()
    {
        if ( GetComponent<AudioSource>() == null )
            return;

        speed = 1f / time;
        GetComponent<AudioSource>().volume = 0f;
    }

    private void Update()
    {
        counter += Time.deltaTime * speed;
        if ( counter >= 1f )
        {
            GetComponent<AudioSource>().volume = volumeMax;
            Destroy( this );
        }
        else
            GetComponent<AudioSource>().volume = counter * volumeMax;
    }
}
