// Stand-in for Curved World's controller: holds the global bend values the curved materials would read
// (nothing is drawn here). The enabled controller is CurvedWorld_Controller.get.
using UnityEngine;

namespace VacuumShaders.CurvedWorld
{
    public class CurvedWorld_Controller : MonoBehaviour
    {
        public static CurvedWorld_Controller get;

        public float _V_CW_Bend_X;

        void OnEnable()
        {
            get = this;
        }
    }
}
