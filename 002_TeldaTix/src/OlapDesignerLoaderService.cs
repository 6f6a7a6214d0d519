using System;

namespace TeldaTix
{
    public class OlapDesignerLoaderService
    {
        bool _loaded = false;
        public event EventHandler LoadComplete;

        public OlapDesignerLoaderService()
        {
            // Never unsubscribed, so LoadComplete is raised on every idle of the UI thread, and
            // Loaded turns true at the first one.
            System.Windows.Forms.Application.Idle += new EventHandler(OnLoadHandler);
        }

        private void OnLoadHandler(object sender, EventArgs e)
        {
            OnLoadComplete();
        }

        public void OnLoadComplete()
        {
            _loaded = true;
            if (LoadComplete != null)
            {
                LoadComplete(this, EventArgs.Empty);
            }
        }

        public bool Loaded
        {
            get { return _loaded;  }
        }
    }
}
