/*
 * Builds the Drive document writer for the mailbox-writer framework; if construction throws, the
 * error goes to the shared CommonClass logger and the caller gets null instead.
 */
using System;
using TORTEZA.Writer.IMailboxWriter;
using TORTEZA.Writer.SysWriterCommon;
using Logger;

namespace GoogleDriveWriter
{
    public class GooglDriveWriterFactory : IMailboxWriterFactory
    {
        private string ClassName;

        public override TORTEZA.Writer.IMailboxWriter.IMailboxWriter CreateInstance(CreateMailboxWriterParams p_objCreateParam)
        {
            TORTEZA.Writer.IMailboxWriter.IMailboxWriter l_Writer = null;
            try
            {
                l_Writer = new DocumentWriter(p_objCreateParam);
            }
            catch (Exception ex)
            {
                // ClassName is set in the constructor, so the log entry names this factory.
                CommonClass.ObjLogger.LogError(ClassName, "", ex);
            }
            return l_Writer;
        }

        public GooglDriveWriterFactory()
        {
            ClassName = "GooglDriveWriterFactory";
        }
    }
}
