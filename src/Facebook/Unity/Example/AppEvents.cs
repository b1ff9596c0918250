/*
 * Shows a sample menu button that logs the standard achievement-unlocked app event with a
 * description parameter, then logs the app id where results appear.
 */
using System.Collections.Generic;

namespace Facebook.Unity.Example
{
    /// <summary>
    /// Unity sample explaining how to track events
    /// </summary>
    internal class AppEvents : MenuBase
    {

        protected override void GetGui()
        {
            if (this.Button("Log FB App Event"))
            {
                this.Status = "Logged FB.AppEvent";
                string eventName = "fb_mobile_achievement_unlocked";
                // A null value to sum means the event carries no numeric value, only its
                // parameters.
                float? foo = null;
                var eventParameters = new Dictionary<string, object>() {
                        {"fb_description", "Clicked 'Log AppEvent' button"}
                    };
                FB.LogAppEvent(
                    eventName,
                    foo,
                    eventParameters
                );

                LogView.AddLog("You may see results showing up at " + FB.AppId);
            }
        }


    }
}
