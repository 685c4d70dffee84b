using System;
using System.Linq;
using System.Reflection;
using TORTEZA.Writer.IMailboxWriter;
using TORTEZA.Writer.SysWriterCommon;

namespace TORTEZA.WriterManager
{
    /// <summary>
    /// Loads a writer plug-in: the factory class with the given name in the DLL at dllPath creates
    /// the writer from args[0], a CreateMailboxWriterParams.
    /// </summary>
    public class WriterManager
    {
        public IMailboxWriter GetWriter(string dllPath, string writerName, object[] args)
        {
            Assembly l_Assembly = Assembly.LoadFrom(TORTEZA.ReaderManager.PluginPath.Resolve(dllPath));
            Type l_FactoryType = l_Assembly.GetTypes().First(t => t.Name == writerName);
            IMailboxWriterFactory l_Factory = (IMailboxWriterFactory)Activator.CreateInstance(l_FactoryType);
            return l_Factory.CreateInstance((CreateMailboxWriterParams)args[0]);
        }
    }
}
