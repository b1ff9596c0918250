// Stand-in for the social SDK's sample menu base and log view (Facebook.Unity.Example): a menu
// draws its IMGUI buttons one under another and prints each result it is handed.
using UnityEngine;

namespace Facebook.Unity.Example
{
    public abstract class MenuBase : MonoBehaviour
    {
        static int row, rowFrame;
        protected string Status { get; set; } = "Ready";
        protected IResult LastResponse { get; private set; }

        protected abstract void GetGui();

        void OnGUI() => GetGui();

        /// <summary>Buttons of every menu stack in one column, 60 pixels apart, from the top.</summary>
        protected bool Button(string label)
        {
            if (rowFrame != Time.frameCount)
            {
                rowFrame = Time.frameCount;
                row = 0;
            }
            return GUI.Button(new Rect(10, 10 + 60 * row++, 400, 50), label);
        }

        protected void HandleResult(IResult result)
        {
            LastResponse = result;
            Status = result.ToString();
            Engine.Print("fb", GetType().Name + " " + Status);
        }
    }

    public static class LogView
    {
        public static void AddLog(string log) => Engine.Print("fb", log);
    }
}
