using Newtonsoft.Json;
using System;
using System.IO;

using ProjectBase.Logging;
using ProjectBase.Tools.Logging.Wrapper;

namespace Fta
{
    /// <summary>
    /// This class will manage a static config file. It will store any C# object in a json file under
    /// C:\ProgramData\Company\Application
    /// company and application will be given in constructor
    /// </summary>
    /// <typeparam name="T">Type of the object to store</typeparam>
    public class StaticConfig<T> where T : class, new()
    {
        private static ILogger Logger = LoggerHelper.GetLogger(typeof(StaticConfig<T>));

        private string _path;
        private T _conf;

        /// <summary>
        /// Any failure, such as I/O or bad JSON, is logged and falls back to a default T. _path may
        /// then be unset, depending on where Load failed.
        /// </summary>
        public StaticConfig(string applicationName, string companyName)
        {
            try
            {
                _conf = Load(applicationName, companyName);
            }
            catch (Exception e)
            {
                Logger.LogError(e.Message);
                Logger.LogError(e.StackTrace);
                _conf = new T();
            }
        }

        private T Load(string applicationName, string companyName)
        {
            var companyFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), companyName);
            var appFolder = Path.Combine(companyFolder, applicationName);

            // For example, CommonApplicationData\companyName\applicationName\staticConfig.json.
            _path = Path.Combine(appFolder, "staticConfig.json");

            // On first run the folder is created and a default T is written. The file is then read
            // back, so the returned object always comes from the file.
            if (!File.Exists(_path))
            {
                Directory.CreateDirectory(appFolder);
                CreateEmptyConfig();
            }

            return GetConfig();
        }

        /// <summary>
        /// Gets the current C# object config.
        /// </summary>
        public T Config
        {
            get
            {
                return this._conf;
            }
        }

        /// <summary>
        /// Writes the current C# object in the json file.
        /// </summary>
        public void Save()
        {
            // Overwrites the whole file with the current object.
            File.WriteAllText(this._path, JsonConvert.SerializeObject(this._conf));
        }

        private T GetConfig()
        {
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(this._path));
        }

        // Create empty config file. Usefull if this method is called for the first time of a config object.
        private void CreateEmptyConfig()
        {
            this._conf = new T();
            this.Save();
        }
    }
}
