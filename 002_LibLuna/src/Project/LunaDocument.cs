/*
 * Declares a Luna document type adding no members to Document.
 */
using LibLuna.Struct;

namespace LibLuna.Project
{
    public class LunaDocument : LibManufakturzysta.Struct.Document
    {
    }
}
