using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace MeldaLin.Rest
{
    /// <summary>
    /// multipart form data content that reports how much of it has been sent
    /// </summary>
    public class ProgressableMultipartFormDataContent : MultipartFormDataContent
    {
        /// <summary>
        /// raised while the body is written to the request
        /// </summary>
        public event Action<UploadProgress> PostProgressChanged;

        /// <summary>
        /// Initializes a new instance of <see cref="ProgressableMultipartFormDataContent"/>
        /// </summary>
        /// <param name="boundary">the boundary of the parts</param>
        public ProgressableMultipartFormDataContent(string boundary) : base(boundary)
        {
        }

        protected override Task SerializeToStreamAsync(Stream stream, TransportContext context)
        {
            return base.SerializeToStreamAsync(new ProgressStream(stream, this), context);
        }

        /// <summary>
        /// stream that counts the bytes written to the request stream
        /// </summary>
        private class ProgressStream : Stream
        {
            private readonly Stream _stream;
            private readonly ProgressableMultipartFormDataContent _content;
            private long _transferredBytes;

            public ProgressStream(Stream stream, ProgressableMultipartFormDataContent content)
            {
                _stream = stream;
                _content = content;
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                _stream.Write(buffer, offset, count);
                _transferredBytes += count;
                _content.PostProgressChanged?.Invoke(new UploadProgress() { TransferredBytes = _transferredBytes });
            }

            public override void Flush()
            {
                _stream.Flush();
            }

            public override bool CanRead => false;

            public override bool CanSeek => false;

            public override bool CanWrite => true;

            public override long Length => _transferredBytes;

            public override long Position
            {
                get { return _transferredBytes; }
                set { throw new NotSupportedException(); }
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                throw new NotSupportedException();
            }

            public override long Seek(long offset, SeekOrigin origin)
            {
                throw new NotSupportedException();
            }

            public override void SetLength(long value)
            {
                throw new NotSupportedException();
            }
        }
    }
}
