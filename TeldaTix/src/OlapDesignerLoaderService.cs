using System;

namespace TeldaTix
{
    public class OlapDesignerLoaderService
    {
        bool _loaded = false;
        public event EventHandler LoadComplete;

        public OlapDesignerLoaderService()
        {
            // Unsubscribed at the first idle of the UI thread, which raises LoadComplete once and
            // turns Loaded true.
            System.Windows.Forms.Application.Idle += new EventHandler(OnLoadHandler);
        }

        private void OnLoadHandler(object sender, EventArgs e)
        {
            System.Windows.Forms.Application.Idle -= new EventHandler(OnLoadHandler);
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
