/*
 * Marker attribute for properties; it carries no data of its own.
 */
using System;

[AttributeUsage(System.AttributeTargets.Property)]
public class ExposePropertyAttribute : System.Attribute {
}
