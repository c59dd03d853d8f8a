#if UNITY_IOS
#endif

using UnityEngine;
using UnityEngine.Events;

public class RateMyAppWrapper
{
}
