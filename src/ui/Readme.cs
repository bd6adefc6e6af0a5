/*
 * Holds a free-text note, edited in the Inspector as a multi-line text area.
 */
using UnityEngine;

namespace com.lantavik.ui
{
    public class Readme : MonoBehaviour
    {
        [TextArea(5, 10)]
        public string readme;
    }
}
