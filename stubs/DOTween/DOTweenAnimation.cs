// Stand-in of DOTween's DOTweenAnimation component (an inspector-set tween on its object).
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
    }
}
