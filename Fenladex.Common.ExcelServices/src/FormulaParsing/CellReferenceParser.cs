/*
 * Splits an Excel-style formula into a flat list of tokens, rewrites numbered external-link
 * brackets into link text, turns link paths into absolute paths, and reads A1 cell and range
 * references as points and rectangles. Tokenize walks the pinned string with a small state
 * machine, a StringBuilder that holds the token being built, and a stack of open brackets so each
 * closer can be paired with the right kind of opener. ParseRange is built on ParseCellReference,
 * and ResolveAgainstBase hands off to ResolveLinkPath with an empty sheet name. Each method is
 * static and keeps no state between calls; MaxRows is the only shared value.
 */
namespace FormulaParsing
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Diagnostics.CodeAnalysis;
  using System.Drawing;
  using System.IO;
  using System.Runtime.CompilerServices;
  using System.Text;
  using Fenladex.Common.FileUtils;

  /// <summary>
  /// Formula Parser class
  /// </summary>
  internal partial class CellReferenceParser
  {
    #region Constants

    /// <summary>
    /// Maximum number of rows in a worksheet
    /// </summary>
    private const int MaxRows = 1048576;

    #endregion

    #region Methods

    /// <summary>Pasrses a formula into tokens.</summary>
    /// <param name="formula">Formula</param>
    /// <returns>Array of tokens</returns>
    [MethodImpl(MethodImplOptions.NoInlining), SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity"), SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
    public static unsafe Collection<FormulaToken> Tokenize(string formula)
    {
      // Tokens are added in source order, each with its text, kind and the character offset where
      // it starts.
      Collection<FormulaToken> tokens = new Collection<FormulaToken>();
      // Holds one entry per open '(' or '{' that is not yet closed, so the matching closer becomes
      // FunctionEnd or GroupEnd. Only FunctionStart and GroupStart are ever pushed.
      Stack<FormulaTokenKind> functions = new Stack<FormulaTokenKind>();
      // TrimEnd removes characters only from the end, so the offsets recorded below still match
      // the caller's string. An empty result skips the loop and returns an empty collection.
      formula = formula.TrimEnd(ResourceStrings.StringTable.GetString(5376).ToCharArray());
      TokenState state = TokenState.Normal;
      StringBuilder sb = new StringBuilder();
      // -1 means no start offset has been recorded for the buffered text yet.
      int startPosition = -1;
      // Pinning the string lets current - pStart give a character offset, which every token uses
      // as its start position.
      fixed (char* pStart = formula)
      {
        // Branches that read one character ahead also advance current themselves, so the loop's
        // increment then moves past that character.
        for (char* current = pStart, end = pStart + formula.Length; current < end; current++)
        {
          switch (state)
          {
            // Inside a string literal, every character up to an unpaired double quote is buffered
            // as it stands. The opening quote is already in the buffer.
            case TokenState.InString:
              if (*current == '"')
              {
                // Check for quoted quote i.e. """", this is how you represent a single " within a string within excel
                if (current + 1 < end && current[1] == '"')
                {
                  // A doubled quote becomes one quote in the token text, and the second quote is
                  // skipped. For "a""b" the token text is "a"b".
                  sb.Append('"');
                  current++;
                }
                else
                {
                  sb.Append('"');
                  state = TokenState.Normal;
                  // The Text token keeps both delimiting quotes and starts at the offset of the
                  // opening quote.
                  tokens.Add(new FormulaToken(sb.ToString(), FormulaTokenKind.Text, startPosition));
                  sb.Length = 0;
                  startPosition = -1;
                }
              }
              else
              {
                sb.Append(*current);
              }

              break;

            // This state is entered only when a quote follows buffered text ending in '!', so the
            // buffer already holds that prefix and the finished token covers both the prefix and
            // the quoted part.
            case TokenState.InQuotedSheetSuffix:
              if (*current == '\'')
              {
                // check for quoted single i.e. ''
                if (current + 1 < end && current[1] == '\'')
                {
                  // A doubled single quote becomes one quote, and the second one is skipped.
                  sb.Append('\'');
                  current++;
                }
                else
                {
                  sb.Append('\'');
                  state = TokenState.Normal;
                  // The SheetReference token ends at the closing quote, so anything after it, such
                  // as a cell address, starts a new buffer.
                  tokens.Add(new FormulaToken(sb.ToString(), FormulaTokenKind.SheetReference, startPosition));
                  sb.Length = 0;
                  startPosition = -1;
                }
              }
              else
              {
                sb.Append(*current);
              }

              break;

            // Both quotes are kept in the buffer, but a doubled quote keeps only one. The closing
            // quote returns to Normal without emitting a token, so the text that follows (for
            // example !A1) joins the same buffer and is classified later.
            case TokenState.InQuotedName:
              sb.Append(*current);
              if (*current == '\'')
              {
                if (current + 1 < end && current[1] == '\'')
                {
                  current++;
                }
                else
                {
                  state = TokenState.Normal;
                }
              }

              break;

            // An error literal grows from '#' and is only tested once it has at least three
            // characters and the current character is '!', '?' or 'A'.
            case TokenState.InError:
              sb.Append(*current);
              if (sb.Length < 3 || (*current != '!' && *current != '?' && *current != 'A'))
              {
                break;
              }

              string err = sb.ToString();
              // A case-insensitive suffix test against seven string table entries. Because '#'
              // does not clear the buffer, any text buffered before it is part of the tested
              // string and of the resulting token.
              if (!err.EndsWith(ResourceStrings.StringTable.GetString(5382), StringComparison.OrdinalIgnoreCase) &&
                  !err.EndsWith(ResourceStrings.StringTable.GetString(5398), StringComparison.OrdinalIgnoreCase) &&
                  !err.EndsWith(ResourceStrings.StringTable.GetString(5416), StringComparison.OrdinalIgnoreCase) &&
                  !err.EndsWith(ResourceStrings.StringTable.GetString(5434), StringComparison.OrdinalIgnoreCase) &&
                  !err.EndsWith(ResourceStrings.StringTable.GetString(5448), StringComparison.OrdinalIgnoreCase) &&
                  !err.EndsWith(ResourceStrings.StringTable.GetString(5464), StringComparison.OrdinalIgnoreCase) &&
                  !err.EndsWith(ResourceStrings.StringTable.GetString(5478), StringComparison.OrdinalIgnoreCase))
              {
                // With no match the state stays InError. If no suffix ever matches, the rest of
                // the formula is absorbed and emitted at the end through ClassifyReference.
                break;
              }

              state = TokenState.Normal;
              tokens.Add(new FormulaToken(sb.ToString(), FormulaTokenKind.Error, startPosition));
              sb.Length = 0;
              startPosition = -1;

              break;

            // Normal state: the buffer gathers plain characters until a delimiter decides the kind
            // of the token.
            default:
              if (*current == '"')
              {
                // The buffer is reset and the opening quote becomes its first character. The start
                // offset is the quote's position.
                state = TokenState.InString;
                sb.Length = 0;
                startPosition = (int)(current - pStart);
                sb.Append(*current);
              }
              else if (*current == '\'')
              {
                if (sb.Length > 0 && sb[sb.Length - 1] == '!') // e.g. [Sheet1]'Sheet2'!A1
                {
                  // The prefix stays in the buffer, and the start is moved back by its length. If
                  // "Ab!" is buffered and the quote is at offset 4, the start becomes 1.
                  state = TokenState.InQuotedSheetSuffix;
                  startPosition = (int)(current - pStart) - sb.Length;
                }
                else
                {
                  // Otherwise the quote opens a quoted name in a fresh buffer that starts at the
                  // quote.
                  state = TokenState.InQuotedName;
                  sb.Length = 0;
                  startPosition = (int)(current - pStart);
                }

                sb.Append(*current);
              }
              else if (*current == '#')
              {
                // If text is already buffered, its start offset is kept so the error token begins
                // at that text; otherwise the token starts at '#'.
                state = TokenState.InError;
                if (sb.Length == 0)
                {
                  startPosition = (int)(current - pStart);
                }

                sb.Append(*current);
              }
              else if (*current == '(')
              {
                // A '(' after buffered text makes the buffer plus '(' a FunctionStart token (e.g.
                // "SUM("). A bare '(' becomes a GroupStart token at the parenthesis.
                if (sb.Length > 0)
                {
                  sb.Append(*current);
                  state = TokenState.Normal;
                  tokens.Add(new FormulaToken(sb.ToString(), FormulaTokenKind.FunctionStart, startPosition));
                  functions.Push(FormulaTokenKind.FunctionStart);
                  startPosition = -1;
                  sb.Length = 0;
                }
                else
                {
                  state = TokenState.Normal;
                  tokens.Add(new FormulaToken(ResourceStrings.StringTable.GetString(5490), FormulaTokenKind.GroupStart, (int)(current - pStart)));
                  functions.Push(FormulaTokenKind.GroupStart);
                  startPosition = -1;
                }
              }
              else if (*current == '{')
              {
                // A '{' is a group unless it is the very first token and is directly followed by
                // '='. In that case, as in "{=A1}", it is an array-formula start and the '=' is
                // consumed, so no FormulaStart token is produced.
                if (tokens.Count > 0 || current + 1 >= end || current[1] != '=')
                {
                  state = TokenState.Normal;
                  tokens.Add(new FormulaToken(ResourceStrings.StringTable.GetString(5496), FormulaTokenKind.GroupStart, (int)(current - pStart)));
                  functions.Push(FormulaTokenKind.GroupStart);
                  startPosition = -1;
                }
                else
                {
                  state = TokenState.Normal;
                  // Nothing is pushed on the stack for this token.
                  tokens.Add(new FormulaToken(ResourceStrings.StringTable.GetString(5502), FormulaTokenKind.ArrayFormulaStart, (int)(current - pStart)));
                  current++;
                  startPosition = -1;
                  sb.Length = 0;
                }
              }
              else if (*current == ')' || *current == '}')
              {
                // Buffered text is emitted first, so "SUM(A1)" yields "SUM(", "A1" and ")".
                state = TokenState.Normal;
                if (sb.Length > 0)
                {
                  tokens.Add(new FormulaToken(sb.ToString(), ClassifyReference(sb.ToString()), startPosition));
                  sb.Length = 0;
                }

                sb.Append(*current);
                // The innermost opener is popped without checking which bracket character opened
                // it. Its recorded kind alone decides whether the closer is a FunctionEnd or a
                // GroupEnd.
                if (functions.Count > 0 && (functions.Peek() == FormulaTokenKind.FunctionStart || functions.Peek() == FormulaTokenKind.GroupStart))
                {
                  FormulaTokenKind token = functions.Pop();
                  if (token == FormulaTokenKind.FunctionStart)
                  {
                    tokens.Add(new FormulaToken(sb.ToString(), FormulaTokenKind.FunctionEnd, (int)(current - pStart)));
                  }
                  else
                  {
                    tokens.Add(new FormulaToken(sb.ToString(), FormulaTokenKind.GroupEnd, (int)(current - pStart)));
                  }
                }
                else
                {
                  // A closer with no open entry on the stack is still kept, as an UnmatchedClose
                  // token at its own offset.
                  tokens.Add(new FormulaToken(sb.ToString(), FormulaTokenKind.UnmatchedClose, (int)(current - pStart)));
                }

                startPosition = -1;
                sb.Length = 0;
              }
              else if (*current == ',' || *current == ' ' || *current == '^' || *current == '*' || *current == '/' || *current == '+' || *current == '-' || *current == '&' || *current == '=' || *current == '<' || *current == '>' || *current == ';')
              {
                // An operator or separator character ends any buffered token first, and that token
                // is classified by ClassifyReference.
                if (sb.Length > 0)
                {
                  state = TokenState.Normal;
                  tokens.Add(new FormulaToken(sb.ToString(), ClassifyReference(sb.ToString()), startPosition));
                  sb.Length = 0;
                }

                // From here on, the start offset is the position of the operator character itself.
                startPosition = (int)(current - pStart);
                if (*current == ' ')
                {
                  // A space becomes an operator token only directly after a Reference, Error or
                  // Name token; any other space is dropped.
                  if (tokens.Count > 0 && (tokens[tokens.Count - 1].Kind == FormulaTokenKind.Reference || tokens[tokens.Count - 1].Kind == FormulaTokenKind.Error || tokens[tokens.Count - 1].Kind == FormulaTokenKind.Name))
                  {
                    tokens.Add(new FormulaToken(ResourceStrings.StringTable.GetString(5510), FormulaTokenKind.Operator, startPosition));
                  }
                }
                else if (*current == '=')
                {
                  // A '=' after an operand-like token is an operator; otherwise it is
                  // FormulaStart. In "=A1=B1" the first '=' is FormulaStart and the second is an
                  // Operator.
                  if (tokens.Count > 0 && (tokens[tokens.Count - 1].Kind == FormulaTokenKind.Reference || tokens[tokens.Count - 1].Kind == FormulaTokenKind.Error || tokens[tokens.Count - 1].Kind == FormulaTokenKind.Boolean || tokens[tokens.Count - 1].Kind == FormulaTokenKind.Number || tokens[tokens.Count - 1].Kind == FormulaTokenKind.Text || tokens[tokens.Count - 1].Kind == FormulaTokenKind.Name))
                  {
                    tokens.Add(new FormulaToken(ResourceStrings.StringTable.GetString(5516), FormulaTokenKind.Operator, startPosition));
                  }
                  else
                  {
                    tokens.Add(new FormulaToken(ResourceStrings.StringTable.GetString(5522), FormulaTokenKind.FormulaStart, startPosition));
                  }
                }
                else if (*current == ',')
                {
                  // A comma directly inside a group (not a function) that follows a reference,
                  // error or name becomes an Operator. So the comma in "(A1,B1)" is an Operator,
                  // while in "SUM(A1,B1)" it is a Separator.
                  if (
                    tokens.Count > 0 &&
                    functions.Count > 0 &&
                    functions.Peek() == FormulaTokenKind.GroupStart)
                  {
                    if (
                      tokens[tokens.Count - 1].Kind == FormulaTokenKind.Reference ||
                      tokens[tokens.Count - 1].Kind == FormulaTokenKind.Error ||
                      tokens[tokens.Count - 1].Kind == FormulaTokenKind.Name)
                    {
                      tokens.Add(new FormulaToken(ResourceStrings.StringTable.GetString(5528), FormulaTokenKind.Operator, startPosition));
                    }
                    else
                    {
                      tokens.Add(new FormulaToken(ResourceStrings.StringTable.GetString(5534), FormulaTokenKind.Separator, startPosition));
                    }
                  }
                  else
                  {
                    tokens.Add(new FormulaToken(ResourceStrings.StringTable.GetString(5534), FormulaTokenKind.Separator, startPosition));
                  }
                }
                else if (*current == ';')
                {
                  // A semicolon is always a Separator, whatever the stack holds.
                  tokens.Add(new FormulaToken(ResourceStrings.StringTable.GetString(5540), FormulaTokenKind.Separator, startPosition));
                }
                else if (*current == '<' && current + 1 < end && current[1] == '>')
                {
                  // The two-character comparisons are tested before the single-character fallback,
                  // and they consume their second character. So "<>" is one token, not '<'
                  // followed by '>'.
                  tokens.Add(new FormulaToken(ResourceStrings.StringTable.GetString(5546), FormulaTokenKind.Operator, startPosition));
                  current++;
                }
                else if (*current == '<' && current + 1 < end && current[1] == '=')
                {
                  tokens.Add(new FormulaToken(ResourceStrings.StringTable.GetString(5554), FormulaTokenKind.Operator, startPosition));
                  current++;
                }
                else if (*current == '>' && current + 1 < end && current[1] == '=')
                {
                  tokens.Add(new FormulaToken(ResourceStrings.StringTable.GetString(5562), FormulaTokenKind.Operator, startPosition));
                  current++;
                }
                else
                {
                  // The buffer is empty here, so the token text is just the one operator
                  // character: ^ * / + - & < or >.
                  sb.Append(*current);
                  tokens.Add(new FormulaToken(sb.ToString(), FormulaTokenKind.Operator, startPosition));
                }

                // Resets the buffer and start offset so the next token begins clean.
                sb.Length = 0;
                startPosition = -1;
              }
              else
              {
                // Only the first plain character records the start; a start that was already set,
                // such as the quote of a quoted name, is kept.
                if (startPosition < 0)
                {
                  startPosition = (int)(current - pStart);
                }

                sb.Append(*current);
              }

              break;
          }
        }

        // Whatever is still buffered becomes the last token through ClassifyReference, including
        // an unterminated string or quoted section.
        if (sb.Length > 0)
        {
          tokens.Add(new FormulaToken(sb.ToString(), ClassifyReference(sb.ToString()), startPosition));
        }
      }

      return tokens;
    }

    /// <summary>Replaces indexed external link references in a formula with the link names</summary>
    /// <param name="formula">
    /// Formula
    /// </param>
    /// <param name="keys">
    /// Array of external links [1]
    /// </param>
    /// <param name="values">
    /// Array of external links [2]
    /// </param>
    /// <returns>A transformed formula</returns>
    [MethodImpl(MethodImplOptions.NoInlining), SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    public static unsafe string ReplaceBracketReferences(string formula, string[] keys, string[] values)
    {
      // Without a '[' there is nothing to rewrite, and the same string is returned.
      if (formula.IndexOf('[') < 0)
      {
        return formula;
      }

      // The result is built from slices of the formula between start and each rewritten bracket.
      string result = "";
      // qtCnt is 1 while inside double-quoted text, where brackets are ignored.
      int qtCnt = 0;
      // braceCnt is nonzero while reading the digits after '['. key collects those digits, skip is
      // where the replaced text begins, and start is where the next copied slice begins.
      int braceCnt = 0;
      int key = 0;
      int start = 0;
      int skip = 0;
      fixed (char* pStart = formula)
      {
        for (char* current = pStart, end = pStart + formula.Length; current < end; current++)
        {
          if (*current == '"')
          {
            if (qtCnt == 0)
            {
              qtCnt++;
            }
            else
            {
              // Ignore quoted '"' pairs
              if (current + 1 < end && current[1] == '"')
              {
                // A doubled quote inside text is skipped so it does not end the text.
                current++;
              }
              else
              {
                qtCnt--;
              }
            }
          }
          else if (*current == '[' && qtCnt == 0)
          {
            if (braceCnt > 0)
            {
              // A second '[' before a ']' abandons the open bracket without starting a new one.
              braceCnt = 0;
            }
            else
            {
              braceCnt++;
              key = 0;
              skip = (int)(current - pStart);
              // When the bracket follows a single quote, the quote is also replaced, so
              // "'[1]Sheet'!" is rewritten as a whole.
              if (current > pStart && current[-1] == '\'')
              {
                skip--;
              }
            }
          }
          else if (*current == ']' && braceCnt > 0)
          {
            braceCnt--;
            // The bracket number is 1-based, and key becomes the 0-based index into keys and
            // values: "[2]" uses keys[1]. "[]" and "[0]" give negative keys and out-of-range
            // numbers fail the check, so such brackets stay as they are.
            key--;
            if (key >= 0 && key < keys.Length)
            {
              bool sheetName = false;
              var name = new StringBuilder();
              // Scans the text after ']' up to '!' to collect a sheet name. A doubled single quote
              // adds one quote, a lone single quote is dropped, and any of [ ] * / \ ? : stops the
              // scan with no sheet found.
              current++;
              char* checkpoint = current;
              for (; current < end; current++)
              {
                if (*current == '!')
                {
                  sheetName = true;
                  break;
                }
                else if (*current == '\'')
                {
                  if (current + 1 < end && current[1] == '\'')
                  {
                    name.Append(*current);
                    current++;
                  }
                }
                else if (*current == '[' || *current == ']' || *current == '*' || *current == '/' || *current == '\\' || *current == '?' || *current == ':')
                {
                  break;
                }
                else
                {
                  name.Append(*current);
                }
              }

              // A rewrite happens only when '!' was found. With keys[0]="K" and values[0]="V",
              // "=[1]Sheet1!A1" becomes "='VSheet1'!A1", and "=[1]!A1" becomes "=K!A1".
              if (sheetName)
              {
                result += formula.Substring(start, skip - start);
                if (name.Length > 0)
                {
                  result += '\'';
                  result += values[key];
                  result += name;
                  result += '\'';
                }
                else if (keys[key].IndexOf(' ') >= 0 || keys[key].IndexOf(':') >= 0)
                {
                  result += '\'';
                  result += keys[key];
                  result += '\'';
                }
                else
                {
                  result += keys[key];
                }

                // start points at '!', so the '!' and the text after it are copied by a later
                // slice.
                start = (int)(current - pStart);
              }
              else
              {
                // Without '!' nothing is written; current goes back to the character after ']',
                // and the loop's increment moves on from there.
                current = checkpoint;
              }
            }
          }
          else if (braceCnt > 0)
          {
            // Digits build the index in decimal, so "[12]" gives 12; any other character abandons
            // the bracket.
            if (*current >= '0' && *current <= '9')
            {
              // index of external reference
              key = (key * 10) + (*current - '0');
            }
            else
            {
              braceCnt = 0;
            }
          }
        }
      }

      // start moves past 0 only after at least one rewrite; otherwise the formula comes back
      // unchanged.
      if (start > 0)
      {
        result += formula.Substring(start);
        return result;
      }

      return formula;
    }

    /// <summary>Converts an Excel path reference to an absolute path.</summary>
    /// <param name="bookName">
    /// Name of current workbook 
    /// </param>
    /// <param name="refName">
    /// Link path from Excel 
    /// </param>
    /// <returns>
    /// Absolute path to external reference 
    /// </returns>
    [MethodImpl(MethodImplOptions.NoInlining), SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    public static string ResolveAgainstBase(string bookName, string refName)
    {
      // An empty sheet name skips the sheet-based matching step, so a relative link is resolved
      // only against the workbook's folder.
      return ResolveLinkPath(bookName, "", refName);
    }

    /// <summary>Converts an Excel path reference to an absolute path.</summary>
    /// <param name="bookName">
    /// Name of current workbook 
    /// </param>
    /// <param name="sheetName">
    /// Name of sheet
    /// </param>
    /// <param name="refName">
    /// Link path from Excel 
    /// </param>
    /// <returns>
    /// Absolute path to external reference 
    /// </returns>
    [MethodImpl(MethodImplOptions.NoInlining), SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public static string ResolveLinkPath(string bookName, string sheetName, string refName)
    {
      string pathSeparator = "";
      string name = "";
      // Links beginning with any of three string table prefixes are percent-decoded; if
      // UriFormatException is thrown, the raw text is kept.
      if (refName.StartsWith(ResourceStrings.StringTable.GetString(5570), StringComparison.OrdinalIgnoreCase) ||
          refName.StartsWith(ResourceStrings.StringTable.GetString(5588), StringComparison.OrdinalIgnoreCase) ||
          refName.StartsWith(ResourceStrings.StringTable.GetString(5606), StringComparison.OrdinalIgnoreCase)
      )
      {
        try
        {
          name = Uri.UnescapeDataString(refName);
        }
        catch (UriFormatException)
        {
          name = refName;
        }
      }
      else
      {
        name = refName;
      }

      // Trim "file:///" prefix
      if (name.StartsWith(ResourceStrings.StringTable.GetString(5626), StringComparison.OrdinalIgnoreCase))
      {
        name = name.Substring(8);
      }

      // Check if path is already qualified
      if (name.Length > 0 && !name.StartsWith(ResourceStrings.StringTable.GetString(5646), StringComparison.OrdinalIgnoreCase) && !name.Contains(ResourceStrings.StringTable.GetString(5654)))
      {
        // When a sheet name is given, it is reduced to a path-like string, and its leading part is
        // matched against the link's directory to rebuild a relative location.
        if (sheetName.Length > 0)
        {
          // Get base path of current workbook
          if (sheetName.Contains(ResourceStrings.StringTable.GetString(5660)))
          {
            sheetName = sheetName.Substring(sheetName.IndexOf(ResourceStrings.StringTable.GetString(5666), StringComparison.OrdinalIgnoreCase) + 1);
          }

          if (sheetName.StartsWith(ResourceStrings.StringTable.GetString(5672), StringComparison.OrdinalIgnoreCase))
          {
            sheetName = sheetName.Substring(1);
          }

          // Any exception from decoding is swallowed, and the text stays as it was.
          try
          {
            sheetName = Uri.UnescapeDataString(sheetName);
          }
          catch
          {
          }

          // basePath is the directory part of the link after one string table entry is replaced by
          // another.
          string basePath = Path.GetDirectoryName(name.Replace(ResourceStrings.StringTable.GetString(5678), ResourceStrings.StringTable.GetString(5684)));
          if (basePath.StartsWith(ResourceStrings.StringTable.GetString(5690), StringComparison.OrdinalIgnoreCase))
          {
            basePath = basePath.Substring(1);
          }

          try
          {
            basePath = Uri.UnescapeDataString(basePath);
          }
          catch
          {
          }

          if (sheetName.Length > 0 && basePath.Length > 0)
          {
            // Each pass either finds sheetName at the start of basePath and joins what remains of
            // basePath with the link's file name, or drops sheetName's leading segment and tries
            // again. The loop ends when a match is found or sheetName is empty.
            while (sheetName.Length > 0)
            {
              if (basePath.IndexOf(sheetName, StringComparison.OrdinalIgnoreCase) == 0)
              {
                name = Path.Combine(basePath.Substring(sheetName.Length), Path.GetFileName(name));
                if (name.StartsWith(ResourceStrings.StringTable.GetString(5696), StringComparison.OrdinalIgnoreCase))
                {
                  name = name.Substring(1);
                }

                break;
              }
              else if (sheetName.Contains(ResourceStrings.StringTable.GetString(5702)))
              {
                sheetName = sheetName.Substring(sheetName.IndexOf(ResourceStrings.StringTable.GetString(5708), StringComparison.OrdinalIgnoreCase));
                sheetName = sheetName.Length == 1 ? "" : sheetName.Substring(1);
              }
              else
              {
                sheetName = "";
              }
            }
          }
        }

        // If still not qualified then use the path of the workbook
        string prefix = GetFolderPath(bookName);
        // The separator comes from the workbook name, and the link's separators are converted to
        // match it before the two are joined.
        pathSeparator = FileUtility.GetPathSeparator(bookName);
        if (pathSeparator == ResourceStrings.StringTable.GetString(5714))
        {
          name = name.Replace(ResourceStrings.StringTable.GetString(5720), ResourceStrings.StringTable.GetString(5726));
        }
        else
        {
          name = name.Replace(ResourceStrings.StringTable.GetString(5732), ResourceStrings.StringTable.GetString(5738));
        }

        if (name.StartsWith(pathSeparator, StringComparison.OrdinalIgnoreCase))
        {
          name = name.Substring(1);
          if (FileUtility.IsHttp(prefix))
          {
            var uri = new Uri(prefix);
            prefix = uri.GetLeftPart(UriPartial.Authority);
          }
          else
          {
            prefix = Path.GetPathRoot(prefix);
          }
        }

        // Makes sure exactly one separator joins prefix and name.
        if (!prefix.EndsWith(pathSeparator, StringComparison.OrdinalIgnoreCase))
        {
          prefix += pathSeparator;
        }

        name = prefix + name;
      }

      // This last normalization uses the separator found in the final name, and it runs whether or
      // not the link was already qualified.
      pathSeparator = FileUtility.GetPathSeparator(name);
      name = name.Replace(ResourceStrings.StringTable.GetString(5744), pathSeparator);
      name = name.Replace(ResourceStrings.StringTable.GetString(5750), pathSeparator);
      return name;
    }

    /// <summary>Extracts a ractangle from an A1 formatted reagion</summary>
    /// <param name="range">
    /// Range in A1 format
    /// </param>
    /// <returns>A rectangle</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Rectangle ParseRange(string range)
    {
      // Only a colon after the first character makes a two-part range; ":A1" falls to the
      // single-cell branch and fails there.
      int index = range.IndexOf(':');
      if (index > 0)
      {
        var start = ParseCellReference(range.Substring(0, index));
        var end = ParseCellReference(range.Substring(index + 1));
        // A part with only letters or only digits parses with a 0 in the other coordinate, and the
        // missing bounds are filled below. "A:C" becomes columns 1–3 over rows 1–MaxRows, and
        // "2:5" becomes columns 1–16384 over rows 2–5.
        if (start != Point.Empty && end != Point.Empty)
        {
          if (start.X <= 0)
          {
            start.X = 1;
          }

          if (start.Y <= 0)
          {
            start.Y = 1;
          }

          if (end.X <= 0)
          {
            end.X = 16384;
          }

          if (end.Y <= 0)
          {
            end.Y = MaxRows;
          }

          // Width and height count both ends, so "B2:D5" gives Rectangle(2, 2, 3, 4).
          return new Rectangle(start.X, start.Y, (end.X - start.X) + 1, (end.Y - start.Y) + 1);
        }
      }
      else
      {
        var start = ParseCellReference(range);
        // A single cell needs both a column and a row; "A" or "5" alone give Rectangle.Empty.
        if (start != Point.Empty && start.X > 0 && start.Y > 0)
        {
          return new Rectangle(start.X, start.Y, 1, 1);
        }
      }

      return Rectangle.Empty;
    }

    /// <summary>Gets a point from an A1 formatted address</summary>
    /// <param name="reference">
    /// Cell reference in A1 format
    /// </param>
    /// <returns>A point</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Point ParseCellReference(string reference)
    {
      // Columns are letters in bijective base 26 (A=1, Z=26, AA=27) and rows are decimal. '$' is
      // skipped anywhere, letters and digits are not checked for order, and a missing part stays
      // 0.
      int column = 0;
      int row = 0;
      for (int i = 0; i < reference.Length; ++i)
      {
        char ch = reference[i];
        if (ch != '$')
        {
          if (ch >= 'A' && ch <= 'Z')
          {
            // Only uppercase letters count; for "AB" the column goes 1, then 1*26+2 = 28.
            column = (column * 26) + (ch - 65 + 1);
            // Checking after every digit or letter stops the value before int overflow; anything
            // past 16384 columns or MaxRows rows gives Point.Empty.
            if (column > 16384)
            {
              return Point.Empty;
            }
          }
          else if (ch >= '0' && ch <= '9')
          {
            row = (row * 10) + (ch - 48);
            if (row > MaxRows)
            {
              return Point.Empty;
            }
          }
          else
          {
            // Any character other than '$', A–Z or 0–9, lowercase letters included, gives
            // Point.Empty.
            return Point.Empty;
          }
        }
      }

      return new Point(column, row);
    }

    /// <summary>Test if addres is absolte or mixed.</summary>
    /// <param name="range">
    /// Range address
    /// </param>
    /// <param name="col">
    /// Column absolute flag
    /// </param>
    /// <param name="row">
    /// Row absolute flag
    /// </param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ScanAbsoluteMarkers(string range, ref bool col, ref bool row)
    {
      // The values passed in are ignored. Both flags start true; a '$' before a letter clears row,
      // and a '$' before a digit clears col. "$A1" leaves col true and row false, and "$A$1"
      // clears both.
      col = row = true;
      for (int i = 0; i < range.Length; ++i)
      {
        char ch = range[i];
        // Past the end nxt is a space, so a trailing '$' matches neither test.
        char nxt = ' ';
        if ((i + 1) < range.Length)
        {
          nxt = range[i + 1];
        }

        if (ch == '$' && nxt >= 'A' && nxt <= 'Z')
        {
          row = false;
        }
        else if (ch == '$' && nxt >= '0' && nxt <= '9')
        {
          col = false;
        }
      }
    }

    #endregion
  }
}
