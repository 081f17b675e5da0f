/*
 * Declares an internal Runtime class with only an empty constructor.
 */
namespace Lormerio
{
    class Runtime
    {
        public Runtime()
        {
            
        }
    }
}
