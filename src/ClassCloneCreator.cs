/*
 * Copies an object by reflection: it makes a new T and fills each public, non-const, non-null
 * field. Arrays get a shallow Array.Clone. Lists are rebuilt as List<>, and other collections as
 * LinkedList<>, with each item passed through Clone; a field of another collection type gets its
 * own type built from those items. Values that implement ICloneableClass are
 * copied through their own Clone, so nested objects recurse; all other values are assigned as they
 * are, and reference types end up shared.
 */
using UnityEngine;
using System.Collections;
using System.Reflection;
using System;
using System.Collections.Generic;

public static class ClassCloneCreator
{
	public static T Clone<T>(T t) where T : new()
	{
		//Create new instance
		T objCopy = new T();
		//CHECK FIELDS
		//Get all fields from Object
		FieldInfo[] fields = typeof(T).GetFields();
		
		//foreach field in textObject fields
		foreach (FieldInfo field in fields)
		{
			// Constants cannot be set, so they are skipped.
			if(field.IsLiteral)
			{
				continue;
			}
			
			// Null fields stay at the default that new T() gives them.
			if(field.GetValue(t) == null)
			{
				continue;
			}
			
			//Object object is iCollection or array or normal variable?
			if (!IsICollection(field.GetValue(t)) && !field.GetValue(t).GetType().IsArray)
			{
				//Normal variable
				field.SetValue(objCopy, Clone(field.GetValue(t)));
			}
			else if (field.GetValue(t).GetType().IsArray) //Array
			{
				// Array.Clone is shallow, so the copy's array holds the same elements as the
				// source array.
				Array objArray = (Array)field.GetValue(t);
				field.SetValue(objCopy, objArray.Clone());
			}
			else
			{
				//iCollection
				ICollection iCollection = (ICollection)field.GetValue(t);
				//Get item type (object for a non-generic collection)
				Type itemInterface = iCollection.GetType().GetInterface("IEnumerable`1");
				Type type = itemInterface != null ? itemInterface.GetGenericArguments()[0] : typeof(object);
				//Create new Collection of generic type
				ICollection newICollection;
				if (IsIList(iCollection))
				{
					newICollection = GetList(type);
					foreach (var item in iCollection)
					{
						((IList)newICollection).Add(Clone(item));
					}
				}
				else
				{
					newICollection = GetLinkedList(type);
					foreach (var item in iCollection)
					{
						foreach (var method in newICollection.GetType().GetMethods())
						{
							// LinkedList has two AddLast overloads; only the one that takes a
							// value returns a node, so rejecting the void return picks it.
							if(method.Name.Equals("AddLast") &&
							   !method.ReturnType.Name.Equals("Void"))
							{
								method.Invoke(newICollection, new object[] { Clone(item) } );
							}
						}
					}
				}
				
				// A field that cannot hold the copy gets the source's own type built from it.
				if (!field.FieldType.IsInstanceOfType(newICollection))
				{
					newICollection = (ICollection)Activator.CreateInstance(iCollection.GetType(), newICollection);
				}
				
				field.SetValue(objCopy, newICollection);
			}
		}
		
		return objCopy;
	}
	
	
	/// <summary>
	/// A failed cast or a null value raises an exception here, and the catch turns it into false;
	/// IsICloneable and IsIList use the same test.
	/// </summary>
	private static bool IsICollection (object obj)
	{
		try
		{
			ICollection iCollection = (ICollection)obj;
			iCollection.GetType();
			return true;
		}
		catch
		{
			return false;
		}
	}
	
	private static bool IsICloneable (object obj)
	{
		try
		{
			ICloneableClass clonableObj = (ICloneableClass)obj;
			clonableObj.GetType();
			return true;
		}
		catch (Exception)
		{
			return false;
		}
	}
	
	private static bool IsIList (object obj)
	{
		try
		{
			IList iList = (IList)obj;
			iList.GetType();
			return true;
		}
		catch (Exception)
		{
			return false;
		}
	}
	
	private static IList GetList(Type type)
	{
		IList returnList = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(new Type[] { type }));
		
		return returnList;
	}

	private static ICollection GetLinkedList(Type type)
	{
		Type[] theType = { type };
		ICollection returnList = (ICollection)Activator.CreateInstance(typeof(LinkedList<>).MakeGenericType(theType));
		
		return returnList;
	}

	/// <summary>
	/// Returns the object's own Clone result when it implements ICloneableClass; otherwise it
	/// returns the value itself, which for a reference type is the same instance.
	/// </summary>
	private static object Clone(object value)
	{
		if(IsICloneable(value))
		{
			return ((ICloneableClass)value).Clone();
		}
		else
		{
			return value;
		}
	}
}
