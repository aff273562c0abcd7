using Word = Microsoft.Office.Interop.Word;

namespace BussinessLogicForwardLayer
{
    /// <summary>
    /// Opens a document file in Word and holds it as my_doc for the citing jobs.
    /// </summary>
    public class WordLoader
    {
        public Word.Document my_doc;

        public WordLoader(string fileName)
        {
            object file = fileName;
            my_doc = new Word.Application().Documents.Open(ref file);
        }
    }
}
