// Stand-in for Microsoft Enterprise Library Data: the dataConfiguration section of the program's
// config (defaultDatabase); the connection strings stay in <connectionStrings>.
using System;
using System.Xml;

namespace Microsoft.Practices.EnterpriseLibrary.Common.Configuration
{
    public interface IConfigurationSource
    {
        object GetSection(string sectionName);
    }

    /// <summary>
    /// Reads a section's attributes straight from the program's config file, so the section's
    /// declared type need not be loadable.
    /// </summary>
    public class SystemConfigurationSource : IConfigurationSource
    {
        public object GetSection(string sectionName)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            XmlElement node = doc.DocumentElement.SelectSingleNode(sectionName) as XmlElement;
            if (node == null || sectionName != "dataConfiguration") return null;
            Microsoft.Practices.EnterpriseLibrary.Data.Configuration.DatabaseSettings settings = new Microsoft.Practices.EnterpriseLibrary.Data.Configuration.DatabaseSettings();
            settings.DefaultDatabase = node.GetAttribute("defaultDatabase");
            return settings;
        }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Data.Configuration
{
    public class DatabaseSettings
    {
        public string DefaultDatabase { get; set; }
    }
}
