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
            object l_Reader = null;
            try
            {
                l_Reader = new GoogleDriveReader((CreateParam)args[0], (string)args[1]);
            }
            catch (Exception ex)
            {
                CommonClass.ObjLogger.LogError(ClassName, "CreateInstance", ex);
            }
            return l_Reader;
        }

        public GdriveFactory()
        {
            ClassName = "GdriveFactory";
        }
    }
}
