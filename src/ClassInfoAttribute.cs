using System;

// Describes a request class or field for the developers (name, description); nothing reads it at run time.
[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
public class ClassInfoAttribute : Attribute
{
	public string _name;
	public string _description;

	public ClassInfoAttribute(string name, string description)
	{
		_name = name;
		_description = description;
	}
}
