/*
 * Converts the older per-field validation elements in a settings XML file into a serialized
 * FieldValidationSettings element on each field. Run loads the whole file, and for every Field
 * element at any depth it fills one settings object. The mandatory and regex blocks run first,
 * then the attachment, date and numeric helpers, so rules are listed in that order. Run then
 * serializes the object, imports it and appends it to that Field before the file is truncated and
 * rewritten. The older elements stay where they are. The numeric helper may also add an
 * AutomaticDecimalPlaces element straight to the Field.
 */
using System.Globalization;
using System.IO.Abstractions;
using System.Xml;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Attributes;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Interfaces;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Validation.Fields;

namespace PriraTor.WebApps.Administration.Infrastructure.Migrations.PreloadMigrations;
#pragma warning disable IL2026
#pragma warning disable IL2070
#pragma warning disable IL2072
[SettingsMigration("FieldValidationMigration", "3.10.0", "Migrate field validation is up to date", true)]
public class FieldValidationMigration : IPreloadMigrationRunner
    {
        /// <summary>
        /// All file opening goes through this injected abstraction rather than System.IO directly.
        /// </summary>
        private readonly IFileSystem _fileSystem;
        /// <summary>
        /// Rebuilt on each Run from the loaded document's NameTable, so it is never shared between
        /// documents.
        /// </summary>
        private XmlNamespaceManager _nsManager = null!;

        public FieldValidationMigration(IFileSystem fileSystem)
        {
            _fileSystem = fileSystem;
        }

        public async Task Run(string settingsPath)
        {
            // No existence check is made here; a missing file fails when OpenRead is called.
            var file = _fileSystem.FileInfo.FromFileName(settingsPath);

            var xmlDocument = new XmlDocument();
            // The read stream is disposed before the write below, so the file is not held open
            // when it is truncated.
            await using (var fs = file.OpenRead())
            {
                xmlDocument.Load(fs);
            }

            _nsManager = new XmlNamespaceManager(xmlDocument.NameTable);
            _nsManager.AddNamespace("xsi", "http://www.w3.org/2001/XMLSchema-instance");

            // The descendant axis matches Field elements at any depth, so nested fields each
            // receive their own settings element.
            var indexFieldNodes = xmlDocument.SelectNodes("//Field", _nsManager);
            foreach (XmlNode indexFieldNode in indexFieldNodes)
            {
                // A new object per field; a field with none of the older elements still gets a
                // settings element, with an empty rule list.
                var fieldValidationSettings = new FieldValidationSettings();

                var validationMandatoryNode = indexFieldNode.SelectSingleNode("ValidationMandatory");
                // The Required rule is added whenever the element exists, even when its text is
                // "false"; only Enabled reflects the value.
                if (validationMandatoryNode != null)
                {
                    var validationMessageNode = indexFieldNode.SelectSingleNode("ValidationMessage");
                    
                    // Text that is not "true" or "false" (case-insensitive) leaves isMandatory
                    // false, so "yes" gives a disabled rule.
                    bool.TryParse(validationMandatoryNode?.InnerText, out var isMandatory);
                    fieldValidationSettings.Rules.Add(new RequiredFieldValidation()
                    {
                        Name = "Required",
                        Enabled = isMandatory,
                        ValidationMessage = validationMessageNode?.InnerText
                    });
                }

                var validationRegexNode = indexFieldNode.SelectSingleNode("ValidationRegex");
                if (validationRegexNode != null)
                {
                    // Unlike Required, a regex rule is added only when the text parses to true;
                    // "false" or unreadable text adds nothing.
                    if (bool.TryParse(validationRegexNode?.InnerText, out var isValidationRegexEnabled))
                    {
                        if (isValidationRegexEnabled)
                        {
                            var validationRegexMessageNode = indexFieldNode.SelectSingleNode("ValidationRegexMessage");

                            fieldValidationSettings.Rules.Add(
                                new RegexFieldValidation()
                                {
                                    Name = "Regex",
                                    Enabled = true,
                                    ValidationMessage = validationRegexMessageNode?.InnerText
                                });
                        }
                    }
                }
                
                // The call order fixes the order of the rules in the list. Only the numeric helper
                // receives the document, because it creates nodes.
                mapUploadFields(indexFieldNode, fieldValidationSettings);
                mapDateFields(indexFieldNode, fieldValidationSettings);
                mapNumericFields(xmlDocument, indexFieldNode, fieldValidationSettings);

                // The element belongs to a separate XmlDocument, so a deep ImportNode is needed
                // before it can be appended here.
                var serializedNode = SerializeToXmlElement(fieldValidationSettings);
                var fieldValidationSettingsNode = xmlDocument.ImportNode(serializedNode, true);
                indexFieldNode.AppendChild(fieldValidationSettingsNode);
            }
            
            // Truncate clears the existing file to zero length, so Save never leaves stale bytes
            // from the longer original behind.
            await using (var fs = file.Open(FileMode.Truncate, FileAccess.Write))
            {
                xmlDocument.Save(fs);
            }
        }

        /// <summary>
        /// Unreadable MinFiles or MaxFiles text adds no rule. A parsed count of zero or below still
        /// adds the rule, but disabled. For example, "3" gives an enabled minimum of 3, and "0"
        /// gives a disabled minimum of 0.
        /// </summary>
        private static void mapUploadFields(XmlNode node, FieldValidationSettings fieldValidationSettings)
        {
            var minFileNode = node.SelectSingleNode("MinFiles");
            if (minFileNode != null)
            {
                if (int.TryParse(minFileNode?.InnerText, out var minFiles))
                {
                    fieldValidationSettings.Rules.Add(new AttachmentMinFieldValidation()
                    {
                        Name = "Attachment Minimum Files",
                        Enabled = minFiles > 0,
                        Minimum = minFiles
                    });
                }
            }

            var maxFileNode = node.SelectSingleNode("MaxFiles");
            if (maxFileNode != null)
            {
                if (int.TryParse(maxFileNode?.InnerText, out var maxFiles))
                {
                    fieldValidationSettings.Rules.Add(new AttachmentMaxFieldValidation()
                    {
                        Name = "Attachment Maximum Files",
                        Enabled = maxFiles > 0,
                        Maximum = maxFiles
                    });
                }
            }
        }

        /// <summary>
        /// Any one of the three Min elements (or Max elements) is enough to add a rule. The limiter
        /// element is only checked for presence and its text is never read. A field id takes
        /// precedence over a number.
        /// </summary>
        private static void mapNumericFields(XmlDocument document, XmlNode node, FieldValidationSettings fieldValidationSettings)
        {
            var minValueLimiterNode = node.SelectSingleNode("MinValueLimiter");
            var minValueNode = node.SelectSingleNode("MinValue");
            var minValueFieldIdNode = node.SelectSingleNode("MinValueFieldId");
            if(minValueLimiterNode != null || minValueNode != null || minValueFieldIdNode != null)
            {
                // float.TryParse uses the invariant culture here. Text it cannot read leaves the
                // value at 0.
                float.TryParse(minValueNode?.InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var minValue);
        
                var numericMinFieldValidation = new NumericMinFieldValidation()
                {
                    Name = "Numeric Minimum Value",
                    MinValue = minValue,
                    MinValueFieldId = minValueFieldIdNode?.InnerText
                };
        
                bool isNumericMinFieldValidationEnabled = false;
                
                // Example: MinValueFieldId "Total" with MinValue "5" gives limiter Field and an
                // enabled rule, still storing 5. No field id with MinValue "0" or "-2" gives a
                // disabled rule, and the limiter keeps its default.
                if (!string.IsNullOrEmpty(numericMinFieldValidation.MinValueFieldId))
                {
                    numericMinFieldValidation.MinValueLimiter = NumericValueLimiter.Field;
                    isNumericMinFieldValidationEnabled = true;
                }
                else if (numericMinFieldValidation.MinValue > 0)
                {
                    numericMinFieldValidation.MinValueLimiter = NumericValueLimiter.Number;
                    isNumericMinFieldValidationEnabled = true;
                }

                numericMinFieldValidation.Enabled = isNumericMinFieldValidationEnabled;
                fieldValidationSettings.Rules.Add(numericMinFieldValidation);
            }
            
            var maxValueLimiterNode = node.SelectSingleNode("MaxValueLimiter");
            var maxValueNode = node.SelectSingleNode("MaxValue");
            var maxValueFieldIdNode = node.SelectSingleNode("MaxValueFieldId");
            if(maxValueLimiterNode != null || maxValueNode != null || maxValueFieldIdNode != null)
            {
                // Same rules as the minimum block. With AllowThousands and the invariant culture,
                // "1,500" parses as 1500.
                float.TryParse(maxValueNode?.InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var maxValue);

                var numericMaxFieldValidation = new NumericMaxFieldValidation()
                {
                    Name = "Numeric Maximum Value",
                    MaxValue = maxValue,
                    MaxValueFieldId = maxValueFieldIdNode?.InnerText
                };

                bool isNumericMaxFieldValidationEnabled = false;
                
                if (!string.IsNullOrEmpty(numericMaxFieldValidation.MaxValueFieldId))
                {
                    numericMaxFieldValidation.MaxValueLimiter = NumericValueLimiter.Field;
                    isNumericMaxFieldValidationEnabled = true;
                }
                else if (numericMaxFieldValidation.MaxValue > 0)
                {
                    numericMaxFieldValidation.MaxValueLimiter = NumericValueLimiter.Number;
                    isNumericMaxFieldValidationEnabled = true;
                }

                numericMaxFieldValidation.Enabled = isNumericMaxFieldValidationEnabled;
                fieldValidationSettings.Rules.Add(numericMaxFieldValidation);
            }
            
            var limitDecimalPlacesNode = node.SelectSingleNode("LimitDecimalPlaces");
            // When LimitDecimalPlaces parses, both decimal rules are added, and their Enabled
            // mirrors its value. Unreadable text adds neither.
            if (limitDecimalPlacesNode != null)
            {
                if (bool.TryParse(limitDecimalPlacesNode?.InnerText, out var isLimitDecimalPlacesOn))
                {
                    if (isLimitDecimalPlacesOn)
                    {
                        // "automatic" decimals was on, which was the default behaviour
                        // we need to persist that state in the new config
                        var autoDecimalPlacesNode = document.CreateNode("element", "AutomaticDecimalPlaces", "");
                        // This element goes onto the Field itself, not into the settings object.
                        // Because numeric mapping runs before serialization, it ends up before the
                        // settings element.
                        autoDecimalPlacesNode.InnerText = "true";
                        
                        node.AppendChild(autoDecimalPlacesNode);
                    }
                    
                    // A missing or unreadable MinDecimalPlaces (or MaxDecimalPlaces below) leaves
                    // 0.
                    float.TryParse(node.SelectSingleNode("MinDecimalPlaces")?.InnerText, out var minDecimalPlaces);
                    fieldValidationSettings.Rules.Add(new NumericMinDecimalsFieldValidation()
                    {
                        Name = "Numeric Minimum Decimals",
                        Enabled = isLimitDecimalPlacesOn,
                        MinDecimalsValue = minDecimalPlaces
                    });
                    
                    float.TryParse(node.SelectSingleNode("MaxDecimalPlaces")?.InnerText, out var maxDecimalPlaces);
                    fieldValidationSettings.Rules.Add(new NumericMaxDecimalsFieldValidation()
                    {
                        Name = "Numeric Maximum Decimals",
                        Enabled = isLimitDecimalPlacesOn,
                        MaxDecimalsValue = maxDecimalPlaces
                    });
                }
            }
        }
        
        /// <summary>
        /// Date values are copied as raw text without parsing. The precedence is a fixed date, then
        /// a field id, then an offset. Example: an empty StartDate with StartDateFieldId "DueDate"
        /// gives limiter Field. If all three are empty, the rule is added disabled with its strings
        /// kept.
        /// </summary>
        private static void mapDateFields(XmlNode node, FieldValidationSettings fieldValidationSettings)
        {
            var startDateNode = node.SelectSingleNode("StartDate");
            var startDateFieldIdNode = node.SelectSingleNode("StartDateFieldId");
            var startDateOffsetNode = node.SelectSingleNode("StartDateOffset");
            if (startDateNode != null || startDateFieldIdNode != null || startDateOffsetNode != null)
            {
                var dateMinFieldValidation = new DateMinFieldValidation()
                {
                    Name = "Start Date",
                    StartDate = startDateNode?.InnerText,
                    StartDateFieldId = startDateFieldIdNode?.InnerText,
                    StartDateOffset = startDateOffsetNode?.InnerText
                };
                
                bool isDateMinFieldValidationEnabled = false;
                
                if (!string.IsNullOrEmpty(dateMinFieldValidation.StartDate))
                {
                    dateMinFieldValidation.MinValueLimiter = DateValueLimiter.Date;
                    isDateMinFieldValidationEnabled = true;
                }
                else if (!string.IsNullOrEmpty(dateMinFieldValidation.StartDateFieldId))
                {
                    dateMinFieldValidation.MinValueLimiter = DateValueLimiter.Field;
                    isDateMinFieldValidationEnabled = true;
                }
                else if (!string.IsNullOrEmpty(dateMinFieldValidation.StartDateOffset))
                {
                    dateMinFieldValidation.MinValueLimiter = DateValueLimiter.Offset;
                    isDateMinFieldValidationEnabled = true;
                }

                dateMinFieldValidation.Enabled = isDateMinFieldValidationEnabled;
                fieldValidationSettings.Rules.Add(dateMinFieldValidation);
            }
            
            var endDateNode = node.SelectSingleNode("EndDate");
            var endDateFieldIdNode = node.SelectSingleNode("EndDateFieldId");
            var endDateOffsetNode = node.SelectSingleNode("EndDateOffset");
            if (endDateNode != null || endDateFieldIdNode != null || endDateOffsetNode != null)
            {
                var dateMaxFieldValidation = new DateMaxFieldValidation()
                {
                    Name = "End Date",
                    EndDate = endDateNode?.InnerText,
                    EndDateFieldId = endDateFieldIdNode?.InnerText,
                    EndDateOffset = endDateOffsetNode?.InnerText
                };

                bool isDateMaxFieldValidationEnabled = false;
                
                if (!string.IsNullOrEmpty(dateMaxFieldValidation.EndDate))
                {
                    dateMaxFieldValidation.MaxValueLimiter = DateValueLimiter.Date;
                    isDateMaxFieldValidationEnabled = true;
                }
                else if (!string.IsNullOrEmpty(dateMaxFieldValidation.EndDateFieldId))
                {
                    dateMaxFieldValidation.MaxValueLimiter = DateValueLimiter.Field;
                    isDateMaxFieldValidationEnabled = true;
                }
                else if (!string.IsNullOrEmpty(dateMaxFieldValidation.EndDateOffset))
                {
                    dateMaxFieldValidation.MaxValueLimiter = DateValueLimiter.Offset;
                    isDateMaxFieldValidationEnabled = true;
                }

                dateMaxFieldValidation.Enabled = isDateMaxFieldValidationEnabled;
                fieldValidationSettings.Rules.Add(dateMaxFieldValidation);
            }

            var pastDatesOnlyNode = node.SelectSingleNode("PastDatesOnly");
            // The past-only and future-only rules are added whenever their element exists, and
            // they are enabled only when the text parses to true.
            if (pastDatesOnlyNode != null)
            {
                bool.TryParse(pastDatesOnlyNode?.InnerText, out var isPastDatesOnly);
                fieldValidationSettings.Rules.Add(new DatePastFieldValidation()
                {
                    Name = "Past dates only",
                    Enabled = isPastDatesOnly
                });
            }

            var futureDatesOnlyNode = node.SelectSingleNode("FutureDatesOnly");
            if (futureDatesOnlyNode != null)
            {
                bool.TryParse(futureDatesOnlyNode?.InnerText, out var isFutureDatesOnly);
                fieldValidationSettings.Rules.Add(new DateFutureFieldValidation()
                {
                    Name = "Future dates only",
                    Enabled = isFutureDatesOnly
                });
            }
        }
        
        /// <summary>
        /// Serializes by the runtime type into a fresh document through a navigator writer. The
        /// writer must be disposed, which flushes it, before DocumentElement is read, or the root
        /// may be incomplete.
        /// </summary>
        private static XmlElement? SerializeToXmlElement(object o)
            {
                var doc = new XmlDocument();
                using (XmlWriter writer = doc.CreateNavigator()!.AppendChild())
                {
                    new System.Xml.Serialization.XmlSerializer(o.GetType()).Serialize(writer, o);
                }

                return doc.DocumentElement;
            }
    }
#pragma warning restore IL2026
#pragma warning restore IL2070
#pragma warning restore IL2072
