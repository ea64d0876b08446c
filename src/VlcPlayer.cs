/*
 * Wraps one libvlc instance and one media player so a host can play a local file or an RTSP stream
 * into a window, then pause, stop, seek, change volume, take snapshots and record. The constructor
 * creates both native handles, with options that either show output only or also copy it to a
 * timestamped file. Every later method works on the same player handle. Callers set the render
 * window, start a file or stream, and finally call Vlc_release. Times are seconds on this side and
 * milliseconds on the libvlc side.
 */
using System;
using System.Runtime.InteropServices;

namespace MyCSharpActiveX
{
    internal class VlcPlayer
    {
        private IntPtr libvlc_instance_;           // vlc实例
        private IntPtr libvlc_media_player_;       // vlc媒体流
        /// <summary>
        /// Held in seconds and set only by PlayFile, so it stays 0 until a file is parsed and is
        /// left unchanged by PlayFile_rtsp.
        /// </summary>
        private double duration_;                  // 视频文件长度

        /// <summary>
        /// folder is where the recording goes, and it is used only when is_record is true.
        /// </summary>
        public VlcPlayer(string folder,bool is_record)
        {
            // Both branches pass --rtsp-tcp and the plugin path; only the recording branch adds a
            // --sout chain, and only the display-only branch adds --no-overlay.
            if(is_record)
            {
                // Plugins are looked up under the process's current directory at construction
                // time, so changing the working directory beforehand moves the search.
                string pluginpath = "--plugin-path=" + System.Environment.CurrentDirectory + "\\plugins\\";
                // The name is a 14-digit local timestamp down to the second, so two players
                // created in the same second get the same path.
                string savePath = folder + "\\" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".mp4";
                string strSout = "--sout=#duplicate{dst=display,dst=std{access=file,mux=ts,dst=" + savePath; //最后一个} 不知道哪放这里说参数个数不对
                string[] args = new string[] { "--rtsp-tcp", "--no-snapshot-preview", "--no-video-title", pluginpath, strSout };
                libvlc_instance_ = LibVlcAPI.libvlc_new(args);
                // The player is created from this instance, which is why Vlc_release frees the
                // player first and the instance second.
                libvlc_media_player_ = LibVlcAPI.libvlc_media_player_new(libvlc_instance_);
            }
            else
            {
                string pluginpath = "--plugin-path=" + System.Environment.CurrentDirectory + "\\plugins\\";
                string[] args = new string[] { "--rtsp-tcp", "--no-snapshot-preview", "--no-video-title", "--no-overlay", pluginpath };
                libvlc_instance_ = LibVlcAPI.libvlc_new(args);
                libvlc_media_player_ = LibVlcAPI.libvlc_media_player_new(libvlc_instance_);
            }
        }

        /// <summary>
        /// 释放
        /// </summary>
        public void Vlc_release()
        {
            if (libvlc_media_player_ != IntPtr.Zero)
                LibVlcAPI.libvlc_media_player_release(libvlc_media_player_);
            if (libvlc_instance_ != IntPtr.Zero)
                LibVlcAPI.libvlc_release(libvlc_instance_);
        }

        /// <summary>
        /// 设置播放窗口
        /// </summary>
        public void SetRenderWindow(int wndHandle)
        {
            // A zero window handle is ignored, leaving whatever output window the player already
            // had.
            if (!(libvlc_instance_ == IntPtr.Zero || wndHandle == 0))
            {
                LibVlcAPI.libvlc_media_player_set_hwnd(libvlc_media_player_, wndHandle);
            }
        }

        /// <summary>
        /// Returns a zero-terminated UTF-8 copy of url in unmanaged memory that the caller owns, or
        /// zero for null or empty input or any exception.
        /// </summary>
        private static IntPtr StrToIntPtr(string url)
        {
            try
            {
                if (string.IsNullOrEmpty(url))
                {
                    return IntPtr.Zero;
                }

                // For "ab" this gives 2 bytes, so 3 are allocated and the third is set to 0.
                byte[] array = System.Text.Encoding.UTF8.GetBytes(url);
                // AllocHGlobal分配的内存需要Free掉，否则会出现内存泄漏问题
                IntPtr nativeUtf8 = Marshal.AllocHGlobal(array.Length + 1);
                Marshal.Copy(array, 0, nativeUtf8, array.Length);
                Marshal.WriteByte(nativeUtf8, array.Length, 0); // null-terminator
                return nativeUtf8;
            }
            catch (Exception)
            {
                return IntPtr.Zero;
            }

        }

        /// <summary>
        /// 播放本地文件
        /// </summary>
        public void PlayFile(string filePath)
        {
            //播放本地文件
            IntPtr media = LibVlcAPI.libvlc_media_new_path(libvlc_instance_, filePath);
            if (media != IntPtr.Zero)
            {
                // Parsing first makes the duration available; for example, 90500 ms becomes 90.5
                // seconds.
                LibVlcAPI.libvlc_media_parse(media);
                duration_ = LibVlcAPI.libvlc_media_get_duration(media) * 0.001;  //时长是毫秒
                LibVlcAPI.libvlc_media_player_set_media(libvlc_media_player_, media);
                // The player holds its own reference to the media, so releasing here only drops
                // this method's reference.
                LibVlcAPI.libvlc_media_release(media);
                LibVlcAPI.libvlc_media_player_play(libvlc_media_player_);
            }
        }

        public void PlayFile_rtsp(string url)
        {
            //播放rtsp流
            IntPtr rtsp = LibVlcAPI.libvlc_media_new_location(libvlc_instance_, url);
            // A 300 ms network buffer and software-only decoding apply to this media item alone,
            // not to the whole instance.
            LibVlcAPI.libvlc_media_add_option(rtsp, ":network-caching=300");
            LibVlcAPI.libvlc_media_add_option(rtsp, ":avcodec-hw=none");
            if (rtsp != IntPtr.Zero)
            {
                LibVlcAPI.libvlc_media_player_set_media(libvlc_media_player_, rtsp);
                LibVlcAPI.libvlc_media_release(rtsp);
                LibVlcAPI.libvlc_media_player_play(libvlc_media_player_);
            }
        }

        /// <summary>
        /// 暂停播放
        /// </summary>
        public void Pause()
        {
            if (libvlc_media_player_ != IntPtr.Zero)
            {
                LibVlcAPI.libvlc_media_player_pause(libvlc_media_player_);
            }
        }

        //截图
        public void take_snapshot(string folder)
        {
            if (libvlc_media_player_ != IntPtr.Zero)
            {
                string strFileName = folder + "\\" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".png";
                // Output 0 is the first video output; width and height of 0 keep the source size,
                // and the file name uses the same per-second timestamp.
                LibVlcAPI.libvlc_video_take_snapshot(libvlc_media_player_, 0, strFileName, 0, 0);
            }
        }

        //全屏
        public void full_screen()
        {
			if (libvlc_media_player_ != IntPtr.Zero)
			{
				LibVlcAPI.libvlc_toggle_fullscreen(libvlc_media_player_);
			}
		}


        //录视频
        public void video_record_start(string folder)
        {
            if (libvlc_media_player_ != IntPtr.Zero)
            {
                // Unlike the snapshot name, no extension is added here.
                string strFileName = folder + "\\" + System.DateTime.Now.ToString("yyyyMMddHHmmss");
                LibVlcAPI.libvlc_video_record_start(libvlc_media_player_, strFileName);
            }
        }

        //停止录像
        public void video_record_stop()
        {
            if (libvlc_media_player_ != IntPtr.Zero)
            {
                LibVlcAPI.libvlc_video_record_stop(libvlc_media_player_);
            }

        }

        /// <summary>
        /// 停止
        /// </summary>
        public void Stop()
        {
            if (libvlc_media_player_ != IntPtr.Zero)
            {
                LibVlcAPI.libvlc_media_player_stop(libvlc_media_player_);
            }
        }

        /// <summary>
        /// 获取播放时间
        /// </summary>
        public double GetPlayTime()
        {
            long time = LibVlcAPI.libvlc_media_player_get_time(libvlc_media_player_);
            // Milliseconds to seconds, e.g. 2500 becomes 2.5.
            return time * 0.001;
        }

        /// <summary>
        /// 设置播放时间
        /// </summary>
        public void SetPlayTime(double seekTime)
        {
            // Seconds to milliseconds with truncation, e.g. 12.3456 becomes 12345.
            LibVlcAPI.libvlc_media_player_set_time(libvlc_media_player_, (long)(seekTime * 1000));
        }

        /// <summary>
        /// 获取音量
        /// </summary>
        public int GetVolume()
        {
            return LibVlcAPI.libvlc_audio_get_volume(libvlc_media_player_);
        }

        /// <summary>
        /// 设置音量
        /// </summary>
        public void SetVolume(int volume)
        {
            LibVlcAPI.libvlc_audio_set_volume(libvlc_media_player_, volume);
        }


        /// <summary>
        /// 设置全屏播放
        /// </summary>
        public void SetFullScreen(bool fullscreen)
        {
            // libvlc takes an int flag, so true becomes 1 and false becomes 0.
            LibVlcAPI.libvlc_set_fullscreen(libvlc_media_player_, fullscreen ? 1 : 0);
        }

        /// <summary>
        /// 获取视频长度
        /// </summary>
        public double Duration()
        {
            return duration_;
        }

        /// <summary>
        /// Vlc库的版本号
        /// </summary>
        public String Version()
        {
            return LibVlcAPI.libvlc_get_version();
        }
    }
}
