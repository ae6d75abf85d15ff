using System;

using log4net;
using System.Reflection;

namespace TaldaLia.UserInterface
{
    /// <summary>
    /// Keeps FormManager's window settings in Setup.Configuration, one key per value under
    /// "/Configuration/Window/", e.g. "/Configuration/Window/MainForm.Left". Setup.Save writes them
    /// to Settings.xml with the other settings.
    /// </summary>
    public class FormManagerStorage : IFormManagerStorage
    {
        private const string keyPrefix = "/Configuration/Window/";

        /// <summary>
        /// False when the key is not stored or holds no integer.
        /// </summary>
        public bool TryRead(string id, out int data)
        {
            return Setup.Configuration.GetInt(keyPrefix + id, out data);
        }

        public bool TryWrite(string id, int data)
        {
            try
            {
                Setup.Configuration.SetInt64(keyPrefix + id, data);
                return true;
            }
            catch (Exception exception)
            {
                log.Error("Window setting " + id + " could not be stored", exception);
                return false;
            }
        }

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
