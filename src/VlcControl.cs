/*
 * Exposes the player to a hosting page as a COM-visible WinForms control. Init creates the player
 * and points its rendering at this control's window, and every other public method forwards
 * directly to that player. Because every method is a public instance method declared on this
 * class, the console example can reach all of them by name.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace MyCSharpActiveX
{
    // The ActiveX control that a web page embeds and scripts; it plays into its own window.
    [ComVisible(true)]
    [Guid("D20C27EF-9E27-4BAD-81AE-2DE7B90B4688")]
    public class VlcControl : UserControl
    {
        /// <summary>
        /// Null until Init runs, so any other method called before Init throws
        /// NullReferenceException.
        /// </summary>
        private VlcPlayer player_;

        // The page calls this once; folder is where recordings go when is_record is true.
        public void Init(string folder, bool is_record)
        {
            player_ = new VlcPlayer(folder, is_record);
            // Reading Handle creates the window handle if it doesn't exist yet, so Init must run
            // on the control's UI thread.
            player_.SetRenderWindow(Handle.ToInt32());
        }

        public void PlayFile(string filePath) { player_.PlayFile(filePath); }
        public void PlayFile_rtsp(string url) { player_.PlayFile_rtsp(url); }
        public void Pause() { player_.Pause(); }
        public void Stop() { player_.Stop(); }
        public void take_snapshot(string folder) { player_.take_snapshot(folder); }
        public void full_screen() { player_.full_screen(); }
        public void SetFullScreen(bool fullscreen) { player_.SetFullScreen(fullscreen); }
        public void video_record_start(string folder) { player_.video_record_start(folder); }
        public void video_record_stop() { player_.video_record_stop(); }
        public double GetPlayTime() { return player_.GetPlayTime(); }
        public void SetPlayTime(double seekTime) { player_.SetPlayTime(seekTime); }
        public int GetVolume() { return player_.GetVolume(); }
        public void SetVolume(int volume) { player_.SetVolume(volume); }
        public double Duration() { return player_.Duration(); }
        public String Version() { return player_.Version(); }
        /// <summary>
        /// After this call the control still holds the same player object; the recording test calls
        /// Init again before the control is used further.
        /// </summary>
        public void Vlc_release() { player_.Vlc_release(); }
    }
}
