// Stand-in for the Ara trail renderer: a component that draws while emit is set. Not Ara's code.
namespace Ara
{
    public class AraTrail : UnityEngine.MonoBehaviour
    {
        public bool emit;
    }
}
