/*
 * Creates a render texture sized to the video clip, with no depth buffer, and uses it as both the
 * player's target and the RawImage's texture.
 */
using UnityEngine;
using UnityEngine.UI;

public class VideoTutorial : MonoBehaviour
{
    private RenderTexture texture;
void Start()
    {
        var videoPlayer = GetComponent<UnityEngine.Video.VideoPlayer>();
        var rawImage = GetComponent<UnityEngine.UI.RawImage>();


        texture = new RenderTexture((int)videoPlayer.clip.width, (int)videoPlayer.clip.height, 0);
        videoPlayer.targetTexture = texture;
        rawImage.texture = texture;
    }
}
