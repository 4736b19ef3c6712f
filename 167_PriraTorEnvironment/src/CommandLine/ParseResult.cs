/*
 * Holds the errors from one ArgumentParser.Parse call. Succeeded starts as true and Exceptions
 * starts empty.
 */
using System.Collections.Generic;

namespace PriraTor.Environment.CommandLine {
  public class ParseResult {
    public ParseResult() { }
    public bool                              Succeeded  { get; set; } = true;
    public List<ArgumentParserException>     Exceptions { get; } = new List<ArgumentParserException>();
  }
}
