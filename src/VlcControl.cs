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
        private VlcPlayer player_;

        // The page calls this once; filePath is the recording folder when is_record is true.
        public void Init(string filePath, bool is_record)
        {
            player_ = new VlcPlayer(filePath, is_record);
            player_.SetRenderWindow(Handle.ToInt32());
        }

        public void PlayFile(string filePath) { player_.PlayFile(filePath); }
        public void PlayFile_rtsp(string filePath) { player_.PlayFile_rtsp(filePath); }
        public void Pause() { player_.Pause(); }
        public void Stop() { player_.Stop(); }
        public void take_snapshot(string FilePath) { player_.take_snapshot(FilePath); }
        public void full_screen() { player_.full_screen(); }
        public void SetFullScreen(bool istrue) { player_.SetFullScreen(istrue); }
        public void video_record_start(string FilePath) { player_.video_record_start(FilePath); }
        public void video_record_stop() { player_.video_record_stop(); }
        public double GetPlayTime() { return player_.GetPlayTime(); }
        public void SetPlayTime(double seekTime) { player_.SetPlayTime(seekTime); }
        public int GetVolume() { return player_.GetVolume(); }
        public void SetVolume(int volume) { player_.SetVolume(volume); }
        public double Duration() { return player_.Duration(); }
        public String Version() { return player_.Version(); }
        public void Vlc_release() { player_.Vlc_release(); }
    }
}
