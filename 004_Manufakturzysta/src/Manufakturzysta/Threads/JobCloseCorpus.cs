/*
 * Closes a corpus on the worker thread. It clears the sentence list, then, when a saver is set,
 * closes the saver, deletes its temp file and closes the reader's stream.
 */
using Manufakturzysta.Threads;
using System.Collections.Generic;
using TaggerLib;
using TaggerLib.Readers;
using LibManufakturzysta.Struct;
using LibManufakturzysta.Tools;

namespace Manufakturzysta.Threads
{
    class JobCloseCorpus : AbstractJob
    {
        public List<TaggerLib.Sentence> zdania = null;
        public CorporaSaver corporaSaver = null;
        public TaggedTextReader reader = null;

        public override void Job()
        {
            // zdania must be set, and reader must be set whenever corporaSaver is.
            zdania.Clear();

            if (corporaSaver != null)
            {
                // Zapis zdań.
                corporaSaver.Close();
                // Usuwam plik tmp.
                corporaSaver.DeleteFile();
                reader.stream.Close();
            }
        }
    }
}
