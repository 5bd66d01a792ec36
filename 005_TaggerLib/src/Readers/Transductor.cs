/*
 * Has no state or behaviour beyond an empty public constructor.
 */
namespace TaggerLib.Readers
{
    class Transductor
    {
        public Transductor()
        { }
    }
}
