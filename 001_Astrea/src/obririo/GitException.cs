/*
 * Invalid-operation exception storing an exit code, with the error text as message.
 */
using System;

namespace obririo
{
	namespace Git
	{
		public class GitException : System.InvalidOperationException
		{
			public readonly int ExitCode;

			public GitException(int exitCode, string errors) : base(errors)
			{
				this.ExitCode = exitCode;
			}
		}
	}
}
