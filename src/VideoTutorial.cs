using UnityEngine;
using UnityEngine.UI;

public class VideoTutorial : MonoBehaviour
{
    private RenderTexture text;
void Start()
    {
        var videoPlayer = GetComponent<UnityEngine.Video.VideoPlayer>();
        var rawImage = GetComponent<UnityEngine.UI.RawImage>();


        // The texture takes the clip's pixel size, so a clip must be assigned before Start runs.
        text = new RenderTexture((int)videoPlayer.clip.width, (int)videoPlayer.clip.height, 0);
        videoPlayer.targetTexture = text;
        rawImage.texture = text;
    }
}
