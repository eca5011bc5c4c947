/*
 * Declares an empty attribute type with no members or settings.
 */
using UnityEngine;

using System;
 
class SerializeAttribute : Attribute{}
