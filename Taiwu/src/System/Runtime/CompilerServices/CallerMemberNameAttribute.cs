using System;

namespace System.Runtime.CompilerServices {

  /// <summary>Indicates that a compiler-generated method parameter should receive the client code's method name.</summary>
  [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = false)]
  public class CallerMemberNameAttribute : Attribute {
  }

  /// <summary>Indicates that a compiler-generated method parameter should receive the client code's source file path.</summary>
  [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = false)]
  public class CallerFilePathAttribute : Attribute {
  }

  /// <summary>Indicates that a compiler-generated method parameter should receive the line number in the client code.</summary>
  [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = false)]
  public class CallerLineNumberAttribute : Attribute {
  }

}
