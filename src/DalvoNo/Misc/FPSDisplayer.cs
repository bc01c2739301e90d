/*
 * Draws a smoothed frame time and frame rate in the lower right corner on every GUI pass.
 */
using UnityEngine;
 
namespace DalvoNo.Misc
{
    public class FPSDisplayer : MonoBehaviour
    {
        float deltaTime = 0.0f;
     
        void Update()
        {
            // Exponential moving average: each frame moves the estimate 10% toward the latest
            // frame time, so 0.016 moving toward 0.033 gives 0.0177.
            deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        }
     
        void OnGUI()
        {
            int w = Screen.width, h = Screen.height;
     
            GUIStyle style = new GUIStyle();
     
            // The label strip is 2% of the screen tall at 96% of the way down, shifted 2% left so
            // that right-aligned text stays off the edge.
            Rect rect = new Rect(w * - 0.02f, h * 0.96f, w, h * 0.02f );
            style.alignment = TextAnchor.LowerRight;
            style.fontSize = h * 2 / 100;
            style.normal.textColor = new Color (0.0f, 0.0f, 0.5f, 1.0f);
            float msec = deltaTime * 1000.0f;
            float fps = 1.0f / deltaTime;
            string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
            GUI.Label(rect, text, style);
        }
    }
}
