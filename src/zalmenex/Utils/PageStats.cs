/*
 * Plain holder for a page's load and render times in milliseconds, set and read by callers; both
 * start at zero.
 */
namespace zalmenex.Utils
{
    public class PageStats
    {
        private long _loadTimeMs;
        private long _renderTimeMs;

        public PageStats()
        { 
        }

        public long LoadTimeMs
        {
            set { _loadTimeMs = value; }
            get { return _loadTimeMs; }
        }

        public long RenderTimeMs
        {
            set { _renderTimeMs = value; }
            get { return _renderTimeMs; }
        }
	
    }
}
