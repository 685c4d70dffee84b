using System;
using TORTEZA.Reader;
using TORTEZA.MailExaminerCommon;

namespace GDrive.Reader
{
    /// <summary>
    /// The factory ReaderManager.GetReader finds by name: creates the reader from the creation
    /// parameters and the key; a refused creation is logged and gives null.
    /// </summary>
    public class GdriveFactory : IReaderFactory
    {
        private string ClassName;

        public override object CreateInstance(object[] args)
        {
            object o = null;
            try
            {
                o = new GoogleDriveReader((CreateParam)args[0], (string)args[1]);
            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "CreateInstance", ex);
            }
            return o;
        }

        public GdriveFactory()
        {
            ClassName = "GdriveFactory";
        }
    }
}
