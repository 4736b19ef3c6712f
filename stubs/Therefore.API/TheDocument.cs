// Stand-in for the Therefore client's COM library (Therefore.API): documents with their index data and streams,
// archived to, retrieved from, checked out of and into the stand-in store.
using System.Collections;
using System.Runtime.InteropServices;
using System.Text.Json;
using Therefore.API.StandIn;
using ComTypes = System.Runtime.InteropServices.ComTypes;

namespace Therefore.API
{
    /// <summary>A document stream's contents as a COM stream.</summary>
    public interface IStream : ComTypes.IStream
    {
    }

    public class TheTableDataType
    {
        internal TheTableDataType(List<Dictionary<int, object>> rows) => Rows = rows;

        internal List<Dictionary<int, object>> Rows { get; }

        /// <summary>Sets a cell; rows count from 0 and grow as a row past the end is written.</summary>
        public void SetValue(int nFieldNo, int nRow, object vValue)
        {
            while (Rows.Count <= nRow)
            {
                Rows.Add(new Dictionary<int, object>());
            }
            Rows[nRow][nFieldNo] = vValue;
        }
    }

    public class TheIndexData : ITheIndexData
    {
        internal Dictionary<int, object> Values { get; } = new();
        internal Dictionary<int, List<Dictionary<int, object>>> Tables { get; } = new();

        public int DocNo { get; set; }

        public TheCategory Category { get; set; }

        private TheCategory Bound => Category ?? throw new COMException("The index data has no category.", unchecked((int)0x80040006));

        public void SetCategory(int nCtgryNo, TheServer pServer)
        {
            var category = new TheCategory();
            category.Load(nCtgryNo, pServer);
            Category = category;
        }

        public void SetCategory(string strCtgryName, TheServer pServer)
        {
            var category = new TheCategory();
            category.Load(strCtgryName, pServer);
            Category = category;
        }

        public void SetValueByFieldNo(int nFieldNo, object vValue)
        {
            var field = Bound.GetFieldByFieldNo(nFieldNo);
            if (field.Length > 0 && vValue is string text && text.Length > field.Length)
            {
                throw new COMException($"The value for '{field.Caption}' is longer than {field.Length} characters.", unchecked((int)0x80040007));
            }
            Values[nFieldNo] = vValue;
        }

        /// <summary>The stand-in server's categories hold no fields filled from others: nothing to fill.</summary>
        public void FillDependentFields(TheServer pServer) => _ = pServer.Store;

        /// <summary>The index data of the archived document of this category whose mandatory fields hold the same values (DocNo 0: none).</summary>
        public TheIndexData GetAutoAppendIxData(TheServer pServer)
        {
            var keys = Bound.Info.Fields.Where(f => f.Mandatory).Select(f => f.FieldNo).ToList();
            var match = pServer.Store.Read(s => s.Documents.LastOrDefault(d => d.CtgryNo == Bound.CtgryNo && keys.Count > 0 &&
                keys.All(k => d.Value(k) == (Values.TryGetValue(k, out var v) ? DocumentInfo.Text(ThereforeStore.ToJson(v)) : null))));
            var result = new TheIndexData { Category = Category };
            if (match != null)
            {
                result.DocNo = match.DocNo;
                foreach (var value in match.Values)
                {
                    result.Values[value.Key] = DocumentInfo.Text(value.Value);
                }
            }
            return result;
        }

        public void CopyFrom(TheIndexData pIxData)
        {
            foreach (var value in pIxData.Values)
            {
                Values[value.Key] = value.Value;
            }
        }

        public int EditIxData(TheServer pTheServer, string bstrDlgTitle, string bstrOKButton, string bstrFilePath) =>
            throw new NotSupportedException("The index data dialog needs the Therefore client's desktop.");

        public TheTableDataType GetTableValue(int nFieldNo)
        {
            var field = Bound.GetFieldByFieldNo(nFieldNo);
            if (field.FieldType != TheCategoryFieldType.TableField)
            {
                throw new COMException($"'{field.Caption}' is no table field.", unchecked((int)0x80040008));
            }
            return new TheTableDataType(Tables.TryGetValue(nFieldNo, out var rows) ? rows.Select(r => new Dictionary<int, object>(r)).ToList() : new());
        }

        public void SetTableValue(string strIndexDataFieldName, TheTableDataType pValue)
        {
            var field = Bound.GetFieldByColName(strIndexDataFieldName);
            Tables[field.FieldNo] = pValue.Rows;
        }

        public IEnumerator GetEnumerator() => Values.Values.GetEnumerator();

        public override string ToString() => $"DocNo={DocNo} " + string.Join(", ", Values.Select(v => $"#{v.Key}={v.Value}"));
    }

    public class TheDocument : ITheDocument
    {
        private readonly List<(string name, byte[] content)> _streams = new();
        private readonly Dictionary<int, StreamBuffer> _open = new();
        private DocumentInfo _archived;
        private TheServer _server;

        public TheIndexData IndexData { get; set; }

        public void Create(ref string pstrFilename)
        {
            _streams.Clear();
            _archived = null;
            IndexData = new TheIndexData();
        }

        public int AddStream(string strFilename, string strStreamName, int nFormNo)
        {
            _streams.Add((string.IsNullOrEmpty(strStreamName) ? Path.GetFileName(strFilename) : strStreamName, File.ReadAllBytes(strFilename)));
            return _streams.Count - 1;
        }

        public int Archive(TheServer pServer, int nReplaceDocNo, string strCheckInComment, bool bAllowUI)
        {
            var category = IndexData?.Category ?? throw new COMException("The document has no category.", unchecked((int)0x80040006));
            if (_streams.Count == 0)
            {
                throw new COMException("The document has no streams.", unchecked((int)0x80040009));
            }
            foreach (var field in category.Info.Fields.Where(f => f.Mandatory && f.Type != TheCategoryFieldType.TableField))
            {
                if (!IndexData.Values.TryGetValue(field.FieldNo, out var value) || string.IsNullOrEmpty(value?.ToString()))
                {
                    throw new COMException($"The mandatory field '{field.Caption}' has no value.", unchecked((int)0x8004000B));
                }
            }
            var store = pServer.Store;
            var document = new DocumentInfo
            {
                CtgryNo = category.CtgryNo,
                Version = 1,
                Comment = strCheckInComment,
                ArchivedBy = pServer.User,
                Streams = _streams.Select(s => s.name).ToList(),
                Values = IndexData.Values.ToDictionary(v => v.Key, v => ThereforeStore.ToJson(v.Value)),
                Tables = IndexData.Tables.ToDictionary(t => t.Key, t => t.Value.Select(r => r.ToDictionary(c => c.Key, c => ThereforeStore.ToJson(c.Value))).ToList()),
            };
            store.Update(s =>
            {
                document.DocNo = s.Documents.Select(d => d.DocNo).DefaultIfEmpty(0).Max() + 1;
                s.Documents.Add(document);
            });
            for (var i = 0; i < _streams.Count; i++)
            {
                Write(store, document.DocNo, 1, _streams[i].name, _streams[i].content);
            }
            IndexData.DocNo = document.DocNo;
            return document.DocNo;
        }

        public string Retrieve(int nDocNo, string strFolder, TheServer pServer) => Retrieve(nDocNo, 0, strFolder, pServer, true);

        public string Retrieve(int nDocNo, int nVersionNo, string strFolder, TheServer pServer, bool bReadOnly)
        {
            var document = pServer.Store.Read(s => s.Documents.FirstOrDefault(d => d.DocNo == nDocNo))
                ?? throw new COMException($"The document {nDocNo} does not exist.", unchecked((int)0x8004000C));
            var version = nVersionNo > 0 ? nVersionNo : document.Version;
            if (version > document.Version)
            {
                throw new COMException($"The document {nDocNo} has no version {nVersionNo}.", unchecked((int)0x8004000C));
            }
            _server = pServer;
            _archived = document;
            _streams.Clear();
            foreach (var name in document.Streams)
            {
                _streams.Add((name, File.ReadAllBytes(pServer.Store.StreamPath(nDocNo, version, name))));
            }
            var category = new TheCategory();
            category.Load(document.CtgryNo, pServer);
            IndexData = new TheIndexData { DocNo = nDocNo, Category = category };
            foreach (var value in document.Values)
            {
                IndexData.Values[value.Key] = DocumentInfo.Text(value.Value);
            }
            return string.IsNullOrEmpty(strFolder) ? string.Empty : strFolder;
        }

        public string ExtractStream(int nStreamNo, string strDir)
        {
            var (name, content) = Stream(nStreamNo);
            var folder = string.IsNullOrEmpty(strDir) ? Path.GetTempPath() : strDir;
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, name);
            File.WriteAllBytes(path, content);
            return path;
        }

        public void GetStreamInfo(int nStreamNo, out string pstrOriginalName) => pstrOriginalName = Stream(nStreamNo).name;

        public int CheckOut(TheServer pServer, int nTestOnly, out string pstrUser, out int pnCurrentVersionNo)
        {
            var document = Retrieved;
            var user = pServer.User;
            var result = 0;
            string holder = null;
            pServer.Store.Update(s =>
            {
                var stored = s.Documents.Single(d => d.DocNo == document.DocNo);
                holder = stored.CheckedOutBy;
                if (holder == null || string.Equals(holder, user, StringComparison.OrdinalIgnoreCase))
                {
                    result = 1;
                    if (nTestOnly == 0)
                    {
                        stored.CheckedOutBy = user;
                    }
                }
            });
            pstrUser = holder ?? user;
            pnCurrentVersionNo = document.Version;
            return result;
        }

        public IStream GetStream(int nStreamNo)
        {
            var (_, content) = Stream(nStreamNo);
            if (!_open.TryGetValue(nStreamNo, out var buffer))
            {
                _open[nStreamNo] = buffer = new StreamBuffer(content);
            }
            return buffer;
        }

        /// <summary>Stores the document's streams, as changed through GetStream, as its next version; returns the version number.</summary>
        public int CheckIn(TheServer pServer, string strCheckInComment)
        {
            var document = Retrieved;
            var store = pServer.Store;
            var version = 0;
            store.Update(s =>
            {
                var stored = s.Documents.Single(d => d.DocNo == document.DocNo);
                if (!string.Equals(stored.CheckedOutBy, pServer.User, StringComparison.OrdinalIgnoreCase))
                {
                    throw new COMException($"The document {document.DocNo} is not checked out to '{pServer.User}'.", unchecked((int)0x8004000D));
                }
                version = stored.Version + 1;
                for (var i = 0; i < _streams.Count; i++)
                {
                    var content = _open.TryGetValue(i, out var buffer) ? buffer.Content : _streams[i].content;
                    Write(store, stored.DocNo, version, _streams[i].name, content);
                }
                stored.Version = version;
                stored.CheckedOutBy = null;
                stored.Comment = strCheckInComment;
            });
            document.Version = version;
            return version;
        }

        public void SelectDocument(int nParentWindow, TheServer pServer, out int pnDocNo, out int pnStreamNo) =>
            throw new NotSupportedException("The document selection dialog needs the Therefore client's desktop.");

        public void Close()
        {
            _open.Clear();
        }

        public void Dispose()
        {
            _open.Clear();
            _streams.Clear();
            _archived = null;
        }

        private DocumentInfo Retrieved => _archived ?? throw new COMException("No document has been retrieved.", unchecked((int)0x8004000C));

        private (string name, byte[] content) Stream(int stream_no) =>
            stream_no >= 0 && stream_no < _streams.Count ? _streams[stream_no] : throw new COMException($"The document has no stream {stream_no}.", unchecked((int)0x8004000E));

        private static void Write(ThereforeStore store, int doc_no, int version, string name, byte[] content)
        {
            var path = store.StreamPath(doc_no, version, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path)!);
            File.WriteAllBytes(path, content);
        }
    }

    /// <summary>A stream held in memory: what is written replaces the stream's contents at check-in.</summary>
    internal sealed class StreamBuffer : IStream
    {
        private readonly MemoryStream _stream;

        public StreamBuffer(byte[] content)
        {
            _stream = new MemoryStream();
            _stream.Write(content);
            _stream.Position = 0;
        }

        public byte[] Content => _stream.ToArray();

        public void Read(byte[] pv, int cb, IntPtr pcbRead)
        {
            var read = _stream.Read(pv, 0, cb);
            if (pcbRead != IntPtr.Zero)
            {
                Marshal.WriteInt32(pcbRead, read);
            }
        }

        public void Write(byte[] pv, int cb, IntPtr pcbWritten)
        {
            _stream.Write(pv, 0, cb);
            if (pcbWritten != IntPtr.Zero)
            {
                Marshal.WriteInt32(pcbWritten, cb);
            }
        }

        public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
        {
            var position = _stream.Seek(dlibMove, (SeekOrigin)dwOrigin);
            if (plibNewPosition != IntPtr.Zero)
            {
                Marshal.WriteInt64(plibNewPosition, position);
            }
        }

        public void SetSize(long libNewSize) => _stream.SetLength(libNewSize);

        /// <summary>
        /// This stub throws. COM's IStream defines CopyTo as copying cb bytes from the current seek
        /// position into pstm.
        /// </summary>
        public void CopyTo(ComTypes.IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten) => throw new NotSupportedException();

        public void Commit(int grfCommitFlags)
        {
        }

        /// <summary>
        /// This stub throws. For a stream opened in direct mode like this one, COM's IStream
        /// defines Revert as having no effect.
        /// </summary>
        public void Revert() => throw new NotSupportedException();

        public void LockRegion(long libOffset, long cb, int dwLockType) => throw new NotSupportedException();

        public void UnlockRegion(long libOffset, long cb, int dwLockType) => throw new NotSupportedException();

        /// <summary>
        /// Only the size and type are filled, and grfStatFlag is ignored, so no name, times or mode
        /// are given. COM's IStream Stat also returns the name unless the flag asks it not to.
        /// </summary>
        public void Stat(out ComTypes.STATSTG pstatstg, int grfStatFlag) => pstatstg = new ComTypes.STATSTG { cbSize = _stream.Length, type = 2 };

        /// <summary>
        /// This stub throws. COM's IStream defines Clone as giving a new stream over the same bytes
        /// with its own seek position.
        /// </summary>
        public void Clone(out ComTypes.IStream ppstm) => throw new NotSupportedException();
    }
}
