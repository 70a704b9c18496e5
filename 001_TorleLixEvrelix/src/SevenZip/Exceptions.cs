/*
 * Declares two internal exception types, each derived from ApplicationException with a fixed
 * message.
 */
using System;

namespace SevenZip
{
	internal class DataErrorException : ApplicationException
	{
		public DataErrorException() : base("Data Error") { }
	}

	internal class InvalidParamException : ApplicationException
	{
		public InvalidParamException() : base("Invalid Parameter") { }
	}
}
