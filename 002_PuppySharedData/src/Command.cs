/*
 * Names a class and a method by string, with untyped parameters to pass.
 */
using System;

namespace PuppySharedData
{
	public class Command
	{
		public string PuppyClass { get; set;}
		public string PuppyMethod { get; set;}
		public Object[] Parameters { get;set;}
	}
}
