/*
 * Holds the persisted agent settings; each new instance gets a freshly generated GUID string as
 * ApplicationId.
 */
using System;
using System.ComponentModel;

namespace Fta
{
    public class FtaConfig
    {
        public FtaConfig()
        {
            ApplicationId = Guid.NewGuid().ToString();
        }

        [DefaultValue("")]
        public string ApplicationId { get; set; }
    }
}
