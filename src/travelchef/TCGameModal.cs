/*
 * Empty subclasses that bring the ui GenericModal types into the travelchef namespace.
 */
using UnityEngine;
using com.lantavik.ui;

namespace com.lantavik.travelchef
{
    public class GenericModal : com.lantavik.ui.GenericModal
    {

    }

    public class GenericModalChild : com.lantavik.ui.GenericModalChild
    {

    }
}
