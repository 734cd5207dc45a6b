using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// Version and news texts for the title screen. There is no server to ask, so there is no
    /// newer version and no news.
    /// </summary>
    public class CommunicationManager : MonoBehaviour
    {
        public static CommunicationManager blk;

        private string versionText = "";
        private string newsText = "";

        private void Awake()
        {
            blk = this;
        }

        // the news box is shown only while there is news
        public void fd()
        {
            NewsBox.bsw.iy(this.newsText.Length > 0);
        }

        // ask for the version and news texts; nothing is sent, so they stay empty
        public void fj()
        {
            this.versionText = "";
            this.newsText = "";
        }

        public string fh()
        {
            return this.versionText;
        }

        public string fi()
        {
            return this.newsText;
        }
    }
}
