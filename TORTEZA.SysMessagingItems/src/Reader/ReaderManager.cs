using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace TORTEZA.ReaderManager
{
    /// <summary>
    /// Loads a reader plug-in: the factory class with the given name in the DLL at dllPath
    /// (derived from TORTEZA.Reader.IReaderFactory) creates the reader from args.
    /// </summary>
    public class ReaderManager
    {
        public object GetReader(string dllPath, string factoryName, object[] args)
        {
            Assembly l_Assembly = Assembly.LoadFrom(PluginPath.Resolve(dllPath));
            Type l_FactoryType = l_Assembly.GetTypes().First(t => t.Name == factoryName);
            TORTEZA.Reader.IReaderFactory l_Factory = (TORTEZA.Reader.IReaderFactory)Activator.CreateInstance(l_FactoryType);
            return l_Factory.CreateInstance(args);
        }
    }

    internal static class PluginPath
    {
        /// <summary>
        /// Paths are built with "\"; where that is not the separator and the file is not found
        /// as given, the separators are normalised.
        /// </summary>
        internal static string Resolve(string p_strPath)
        {
            if (File.Exists(p_strPath))
                return p_strPath;
            return p_strPath.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
        }
    }
}
