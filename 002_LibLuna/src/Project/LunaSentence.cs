/*
 * Declares an internal Luna sentence type adding nothing to Sentence.
 */
using LibManufakturzysta.Struct;

using System.Windows.Forms;

using LibLuna.Struct;
using System.Runtime.CompilerServices;

namespace LibLuna.Project
 {
    internal class LunaSentence : Sentence {
    }
}
