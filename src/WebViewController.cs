/*
 * An empty component with no fields or behaviour of its own.
 */
using UnityEngine;
using UnityEngine.Events;

public class WebViewController : MonoBehaviour
{
   
}
