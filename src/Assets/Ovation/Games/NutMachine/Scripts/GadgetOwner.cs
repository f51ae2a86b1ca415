/*
 * Holds a list of Gadget members. Initialize creates that list, so it must run before AddMember or
 * RemoveMember.
 */
using UnityEngine;
using System.Collections.Generic;

namespace NutMachine
{
    public class GadgetOwner : MonoBehaviour
    {
        public List<Gadget> gadgets;

        public void Initialize()
        {
            gadgets = new List<Gadget>();
        }

        public void RemoveMember(Gadget gadget)
        {
            gadgets.Remove(gadget);
        }

        public void AddMember(Gadget gadget)
        {
            gadgets.Add(gadget);
        }
    }
}
