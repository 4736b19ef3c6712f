/*
 * Reads the Name and the Description of a DisplayAttribute placed on an enum member.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;

namespace PriraTor.Connectors.NetDocuments.Common;

public static class EnumExtensions
{
  public static string GetDisplayName(this Enum enumValue)
  {
    // The member is found by the value's ToString name, so a value with no defined member, such as
    // an undefined number, leaves GetMember empty and First throws. A member without a
    // DisplayAttribute gives null.
    var member = enumValue.GetType()?
                          .GetMember(enumValue.ToString())?
                          .First();

    return member?
           .GetCustomAttribute<DisplayAttribute>()?
           .GetName();
  }

  public static string GetDisplayDescription(this Enum enumValue)
  {
    var member = enumValue.GetType()?
                          .GetMember(enumValue.ToString())?
                          .First();

    return member?
           .GetCustomAttribute<DisplayAttribute>()?
           .GetDescription();
  }
}
