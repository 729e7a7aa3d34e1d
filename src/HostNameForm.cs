using System.Windows.Forms;

namespace DevicePeerApplication
{
    /// <summary>
    /// Asks for the name of a host to add to the list.
    /// </summary>
    internal partial class HostNameForm : Form
    {
        #region Ctors

        public HostNameForm()
        {
            this.InitializeComponent();
        }
        #endregion

        #region Properties

        /// <summary>
        /// The host name as it was typed.
        /// </summary>
        public string HostName
        {
            get { return hostNameBox.Text; }
        }

        #endregion
    }
}
