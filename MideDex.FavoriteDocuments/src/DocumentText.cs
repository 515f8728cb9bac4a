using EnvDTE;

namespace MideDex.FavoriteDocuments
{
    /// <summary>
    /// Line access to a document's text; a document with no text has no lines.
    /// </summary>
    internal class DocumentText
    {
        private TextDocument textDocument;

        public DocumentText(Document document)
        {
            textDocument = document.Object("TextDocument") as TextDocument;
        }

        public uint LinesCount()
        {
            return textDocument == null ? 0 : (uint)textDocument.EndPoint.Line;
        }

        /// <summary>
        /// line is 1-based and at most LinesCount().
        /// </summary>
        public string GetLine(uint line)
        {
            EditPoint point = textDocument.StartPoint.CreateEditPoint();
            return point.GetLines((int)line, (int)line + 1);
        }
    }
}
