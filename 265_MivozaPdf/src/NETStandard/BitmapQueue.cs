/*
 * Builds a detached CMS signature over a data source and optionally attaches an RFC 3161 timestamp
 * token, using the Asn1 classes to build the DER structures. OpenMemory must run first: it copies
 * the signer's settings from a PdfCmsDigitalSignature into fields, hashes the data, builds and
 * signs the signed attributes, and may fetch a signature timestamp. ConnectDatabase then reads
 * those same fields to emit the final ContentInfo bytes. RemovePlugin is a separate path that
 * hashes the data again and asks a callback for a timestamp token over that digest. Hashing,
 * timestamp requests and response parsing are shared helpers used by both paths.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Mivoza.Pdf.DigitalSignatures.Asn1;

namespace Mivoza.Pdf.NETStandard
{
	internal class BitmapQueue
	{
		/// <summary>
		/// Data that is hashed; it is read to the end in ComputeStreamDigest on each call that
		/// needs a digest.
		/// </summary>
		private SolutionOptions dataStream;

		private X509Certificate2 certificate;

		/// <summary>
		/// Certificates written, in list order, into the SignedData certificates field.
		/// </summary>
		private List <X509Certificate2> certificateChain;

		private Mivoza.Pdf.DigitalSignatures.PdfDigitalSignatureDigestAlgorithm digestAlgorithm;

		/// <summary>
		/// Digest of the data; it goes into the message-digest signed attribute and is overwritten
		/// by RemovePlugin when a timestamp callback is given.
		/// </summary>
		private byte[] documentDigest = null;

		/// <summary>
		/// Raw signature bytes; while this is null, ConnectDatabase returns null.
		/// </summary>
		private byte[] signatureValue = null;

		private byte[] signaturePolicyIdentifier = null;

		private List <byte[]> ocspResponses;

		private List <byte[]> crlList;

		private byte[] timestampToken;

		internal BitmapQueue(SolutionOptions dataStream)
		{

			this.dataStream = dataStream;

		}

		/// <summary>
		/// Signing runs in this order: hash the data, build the signed attributes, sign their
		/// encoding, then timestamp the signature if a handler is set. The attributes are copied
		/// out of their tagged container into a plain Asn1Set before encoding, because CMS signs
		/// the SET OF encoding of the signed attributes and not the tagged form embedded in the
		/// signer info.
		/// </summary>
		internal void OpenMemory(Mivoza.Pdf.DigitalSignatures.PdfCmsDigitalSignature signature)
		{


			certificate = signature.Certificate;
			certificateChain = signature.DisconnectOutline(false);
			digestAlgorithm = signature.SignatureDigestAlgorithm;
			signaturePolicyIdentifier = signature.SignaturePolicyIdentifier;
			ocspResponses = signature.OcspInformation;
			crlList = signature.CrlInformation;

			documentDigest = ComputeStreamDigest(this.dataStream, digestAlgorithm);

			Asn1ContextSpecificSequence signedAttributes = CreateSignedAttributes(documentDigest, crlList, ocspResponses, signaturePolicyIdentifier);
			Asn1Set attributeSet = new Asn1Set();
			for (int index = 0; index < signedAttributes.RemovePlugin.Count ; index += 1)
			{
				attributeSet.RemovePlugin.Add(signedAttributes.RemovePlugin[index]);
			}

			byte[] encodedAttributes = attributeSet.GetDerEncoding();

			// With no OnComputeSignature handler, the certificate's own private key signs the hash
			// of the encoded attributes.
			if (signature.OnComputeSignature == null)
			{
				using (HashAlgorithm hashAlgorithm = RebuildCondition(digestAlgorithm))
				{
					byte[] attributesHash = hashAlgorithm.ComputeHash(encodedAttributes);
					string hashOid = UncheckTreeNode(digestAlgorithm);

					AsymmetricAlgorithm privateKey = certificate.PrivateKey;

					RSACryptoServiceProvider rsaProvider = privateKey as RSACryptoServiceProvider;
					DSACryptoServiceProvider dsaProvider = privateKey as DSACryptoServiceProvider;
					// An exportable CSP key is copied into a temporary provider that is not
					// persisted, and that provider signs the hash with the digest OID from
					// UncheckTreeNode.
					if (rsaProvider != null && rsaProvider.CspKeyContainerInfo.Exportable)
					{
						using (RSACryptoServiceProvider exportedRsa = new RSACryptoServiceProvider())
						{
							exportedRsa.PersistKeyInCsp = false;

							exportedRsa.ImportParameters(
								rsaProvider.ExportParameters(true));

							signatureValue = exportedRsa.SignHash(
								attributesHash,
								hashOid);
						}
					}
					else if (dsaProvider != null && dsaProvider.CspKeyContainerInfo.Exportable)
					{
						using (DSACryptoServiceProvider exportedDsa = new DSACryptoServiceProvider())
						{
							exportedDsa.PersistKeyInCsp = false;

							exportedDsa.ImportParameters(
								dsaProvider.ExportParameters(true));

							signatureValue = exportedDsa.SignHash(
								attributesHash,
								hashOid);
						}
					}
					else
					{
						// For any other key, a PKCS #1 formatter is used; the switch turns the
						// digest enum into the hash name the formatter needs.
						RSAPKCS1SignatureFormatter formatter = new RSAPKCS1SignatureFormatter(privateKey);

						switch (digestAlgorithm)
						{
							case Mivoza.Pdf.DigitalSignatures.PdfDigitalSignatureDigestAlgorithm.Sha1:
								formatter.SetHashAlgorithm("SHA1");
								break;

							case Mivoza.Pdf.DigitalSignatures.PdfDigitalSignatureDigestAlgorithm.Sha256:
								formatter.SetHashAlgorithm("SHA256");
								break;

							case Mivoza.Pdf.DigitalSignatures.PdfDigitalSignatureDigestAlgorithm.Sha384:
								formatter.SetHashAlgorithm("SHA384");
								break;

							case Mivoza.Pdf.DigitalSignatures.PdfDigitalSignatureDigestAlgorithm.Sha512:
								formatter.SetHashAlgorithm("SHA512");
								break;

						}

						signatureValue = formatter.CreateSignature(attributesHash);
					}
				}

			}
			else
			{
				// An external handler gets the document digest and the encoded attributes, and
				// must put the signature into eventData.Signature; if it leaves that null, no
				// timestamp is requested and ConnectDatabase returns null.
				Mivoza.Pdf.DigitalSignatures.PdfComputeSignatureEventData eventData = new Mivoza.Pdf.DigitalSignatures.PdfComputeSignatureEventData
				(documentDigest, encodedAttributes);

				signature.OnComputeSignature(signature, eventData);
				signatureValue = eventData.Signature;
			}

			if (signature.OnSignatureTimestampNeeded != null && signatureValue != null)
			{
				// The request imprint is a hash of the signature value (hashData is true), taken
				// with the timestamp digest algorithm rather than the signing one.
				Mivoza.Pdf.DigitalSignatures.PdfTimeStampEventData timestampData = BuildStream(signatureValue, signature.TimestampDigestAlgorithm, true);
				signature.OnSignatureTimestampNeeded(timestampData);

				timestampToken = timestampData.TimeStampToken;
				// A handler may return either the token itself or the full response; the token is
				// only taken from the response when none was set directly.
				if (timestampToken == null && timestampData.TimeStampResponse != null)
				{
					timestampToken = ConnectPackage(timestampData.TimeStampResponse);
				}
			}
		}

		/// <summary>
		/// Requests a timestamp over the data itself: the data is hashed again with the timestamp
		/// algorithm and used unchanged as the imprint (hashData is false). With a null callback
		/// nothing is computed and the token from any earlier call is returned, which may be null.
		/// </summary>
		internal byte[] RemovePlugin(Mivoza.Pdf.DigitalSignatures.PdfDigitalSignatureDigestAlgorithm timestampDigestAlgorithm, Mivoza.Pdf.DigitalSignatures.SignatureTimestampNeeded timestampCallback)
		{
			if (timestampCallback != null)
			{
				documentDigest = ComputeStreamDigest(this.dataStream, timestampDigestAlgorithm);

				Mivoza.Pdf.DigitalSignatures.PdfTimeStampEventData timestampData = BuildStream(documentDigest, timestampDigestAlgorithm, false);
				timestampCallback(timestampData);

				timestampToken = timestampData.TimeStampToken;
				if (timestampToken == null && timestampData.TimeStampResponse != null)
				{
					timestampToken = ConnectPackage(timestampData.TimeStampResponse);
				}
			}

			return timestampToken;
		}

		/// <summary>
		/// Assembles ContentInfo, then an explicitly tagged SignedData with version 1, one digest
		/// algorithm, encapsulated content that holds only the data content type with no embedded
		/// data, the certificate chain, and one SignerInfo. It depends on the fields that
		/// OpenMemory sets.
		/// </summary>
		internal byte[] ConnectDatabase()
		{
			if (signatureValue == null)
			{
				return null;
			}

			Asn1Sequence contentInfo = new Asn1Sequence();
			contentInfo.RemovePlugin.Add(new Asn1ObjectIdentifier("1.2.840.113549.1.7.2"));

			Asn1ContextSpecificSequence content = new Asn1ContextSpecificSequence(0, true);
			contentInfo.RemovePlugin.Add(content);

			Asn1Sequence signedData = new Asn1Sequence();
			content.RemovePlugin.Add(signedData);
			signedData.RemovePlugin.Add(new Asn1Integer(1));
			signedData.RemovePlugin.Add(CreateDigestAlgorithmSet());

			Asn1Sequence encapContentInfo = new Asn1Sequence();
			encapContentInfo.RemovePlugin.Add(new Asn1ObjectIdentifier("1.2.840.113549.1.7.1"));
			signedData.RemovePlugin.Add(encapContentInfo);

			Asn1ContextSpecificSequence certificates = new Asn1ContextSpecificSequence(0, true);
			signedData.RemovePlugin.Add(certificates);

			for (int index = 0; index < certificateChain.Count; index += 1)
			{
				certificates.RemovePlugin.Add(new Asn1EncodedData(certificateChain[index].RawData));
			}

			Asn1Set signerInfos = new Asn1Set();
			signedData.RemovePlugin.Add(signerInfos);
			signerInfos.RemovePlugin.Add(CreateSignerInfo());

			return contentInfo.GetDerEncoding();
		}

		/// <summary>
		/// Returns a set that holds one AlgorithmIdentifier for the signing digest, with NULL
		/// parameters.
		/// </summary>
		private Asn1Set CreateDigestAlgorithmSet()
		{
			Asn1Set algorithms = new Asn1Set();

			Asn1Sequence algorithmIdentifier = new Asn1Sequence();
			string algorithmOid = UncheckTreeNode(digestAlgorithm);

			algorithmIdentifier.RemovePlugin.Add(new Asn1ObjectIdentifier(algorithmOid));
			algorithmIdentifier.RemovePlugin.Add(new Asn1Null());
			algorithms.RemovePlugin.Add(algorithmIdentifier);
			return algorithms;
		}

		/// <summary>
		/// Maps each of the four digest enum values to its standard hash OID string; the result is
		/// used in the encoded structures and passed to SignHash.
		/// </summary>
		internal static string UncheckTreeNode(Mivoza.Pdf.DigitalSignatures.PdfDigitalSignatureDigestAlgorithm algorithm)
		{
			string oid = "";

			switch (algorithm)
			{
				case Mivoza.Pdf.DigitalSignatures.PdfDigitalSignatureDigestAlgorithm.Sha1:
					oid = "1.3.14.3.2.26";
					break;
				case Mivoza.Pdf.DigitalSignatures.PdfDigitalSignatureDigestAlgorithm.Sha256:
					oid = "2.16.840.1.101.3.4.2.1";
					break;
				case Mivoza.Pdf.DigitalSignatures.PdfDigitalSignatureDigestAlgorithm.Sha384:
					oid = "2.16.840.1.101.3.4.2.2";
					break;
				case Mivoza.Pdf.DigitalSignatures.PdfDigitalSignatureDigestAlgorithm.Sha512:
					oid = "2.16.840.1.101.3.4.2.3";
					break;
			}

			return oid;

		}

		/// <summary>
		/// SignerInfo version 1 identifies the signer by the issuer name and serial number of the
		/// certificate. The signed attributes are built again from the fields here, so
		/// documentDigest, crlList, ocspResponses and signaturePolicyIdentifier must still hold the
		/// values that OpenMemory signed, or the stored signature will not match these bytes.
		/// </summary>
		private Asn1Sequence CreateSignerInfo()
		{
			Asn1Sequence signerInfo = new Asn1Sequence();
			signerInfo.RemovePlugin.Add(new Asn1Integer(1));

			Asn1Sequence issuerAndSerial = new Asn1Sequence();
			signerInfo.RemovePlugin.Add(issuerAndSerial);
			issuerAndSerial.RemovePlugin.Add(new Asn1EncodedData(certificate.IssuerName.RawData));
			issuerAndSerial.RemovePlugin.Add(new Asn1Integer(certificate.SerialNumber));

			Asn1Set digestAlgorithms = CreateDigestAlgorithmSet();
			// Reuses the single AlgorithmIdentifier from the digest set rather than building a
			// second one.
			signerInfo.RemovePlugin.Add(digestAlgorithms.RemovePlugin[0]);

			signerInfo.RemovePlugin.Add(CreateSignedAttributes(documentDigest, crlList, ocspResponses, signaturePolicyIdentifier));

			Asn1Sequence signatureAlgorithm = new Asn1Sequence();
			signatureAlgorithm.RemovePlugin.Add(
				new Asn1ObjectIdentifier(certificate.PublicKey.Oid.Value));
			signatureAlgorithm.RemovePlugin.Add(new Asn1Null());
			signerInfo.RemovePlugin.Add(signatureAlgorithm);

			signerInfo.RemovePlugin.Add(new Asn1OctetString(signatureValue));

			// Unsigned attributes appear only when a timestamp token exists.
			if (timestampToken != null)
			{
				signerInfo.RemovePlugin.Add(CreateUnsignedAttributes());
			}

			return signerInfo;
		}

		/// <summary>
		/// Attribute order is fixed: content type, message digest, signing-certificate hash, then
		/// the optional policy, then revocation data. Both lists must be non-null because their
		/// Count is read; the revocation attribute is added when either list has at least one
		/// entry.
		/// </summary>
		private Asn1ContextSpecificSequence CreateSignedAttributes(byte[] messageDigest, List <byte[]> crls, List <byte[]> ocspList, byte[] policyIdentifier)
		{
			Asn1ContextSpecificSequence attributes = new Asn1ContextSpecificSequence(0, true);

			attributes.RemovePlugin.Add(CreateContentTypeAttribute());
			attributes.RemovePlugin.Add(CreateMessageDigestAttribute(messageDigest));
			attributes.RemovePlugin.Add(ConnectProcess(this.certificate, this.digestAlgorithm));

			if (policyIdentifier != null)
			{
				attributes.RemovePlugin.Add(CreateSignaturePolicyAttribute(policyIdentifier));
			}

			if (crls.Count > 0 || ocspList.Count > 0)
			{
				attributes.RemovePlugin.Add(ShowAddin(crls, ocspList));
			}

			return attributes;
		}

		private Asn1Sequence CreateContentTypeAttribute()
		{
			Asn1Sequence attribute = new Asn1Sequence {
				RemovePlugin = {
					new Asn1ObjectIdentifier("1.2.840.113549.1.9.3")	}
			};

			Asn1Set values = new Asn1Set();
			values.RemovePlugin.Add(new Asn1ObjectIdentifier("1.2.840.113549.1.7.1"));
			attribute.RemovePlugin.Add(values);

			return attribute;
		}

		private Asn1Sequence CreateMessageDigestAttribute(byte[] messageDigest)
		{
			Asn1Sequence attribute = new Asn1Sequence {
				RemovePlugin = {
					new Asn1ObjectIdentifier("1.2.840.113549.1.9.4")	}
			};

			Asn1Set values = new Asn1Set();
			values.RemovePlugin.Add(new Asn1OctetString(messageDigest));
			attribute.RemovePlugin.Add(values);

			return attribute;
		}

		/// <summary>
		/// Hashes the whole DER certificate with the given algorithm and nests the result as
		/// attribute, set, signing-certificate sequence, list of certificate ids, and one id. The
		/// hash algorithm identifier here carries only the OID, with no NULL element.
		/// </summary>
		internal Asn1Sequence ConnectProcess(X509Certificate2 signingCertificate, Mivoza.Pdf.DigitalSignatures.PdfDigitalSignatureDigestAlgorithm algorithm)
		{
			byte[] certificateHash = null;

			using (HashAlgorithm hashAlgorithm = RebuildCondition(algorithm))
			{
				certificateHash = hashAlgorithm.ComputeHash(signingCertificate.RawData);
			}

			Asn1Sequence attribute = new Asn1Sequence
			{
				RemovePlugin = { 
					new Asn1ObjectIdentifier("1.2.840.113549.1.9.16.2.47")	}
			};

			Asn1Set values = new Asn1Set();
			attribute.RemovePlugin.Add(values);

			Asn1Sequence signingCertificateValue = new Asn1Sequence();
			values.RemovePlugin.Add(signingCertificateValue);

			Asn1Sequence certificateIds = new Asn1Sequence();
			signingCertificateValue.RemovePlugin.Add(certificateIds);

			Asn1Sequence certificateId = new Asn1Sequence();
			certificateIds.RemovePlugin.Add(certificateId);

			Asn1Sequence hashAlgorithmIdentifier = new Asn1Sequence();
			hashAlgorithmIdentifier.RemovePlugin.Add(
				new Asn1ObjectIdentifier(UncheckTreeNode(algorithm)));
			certificateId.RemovePlugin.Add(hashAlgorithmIdentifier);

			certificateId.RemovePlugin.Add(new Asn1OctetString(certificateHash));

			return attribute;
		}

		/// <summary>
		/// The policy bytes are inserted as already-encoded data, so callers must pass a complete
		/// DER value.
		/// </summary>
		private Asn1Sequence CreateSignaturePolicyAttribute(byte[] policyIdentifier)
		{
			Asn1Sequence attribute = new Asn1Sequence {
				RemovePlugin = {
					new Asn1ObjectIdentifier("1.2.840.113549.1.9.16.2.15")	}
			};

			Asn1Set values = new Asn1Set();
			values.RemovePlugin.Add(new Asn1EncodedData(policyIdentifier));
			attribute.RemovePlugin.Add(values);

			return attribute;
		}

		/// <summary>
		/// CRLs go under context tag 0 and OCSP responses under tag 1, each as a sequence of
		/// pre-encoded items in list order; an empty list leaves its tag out, so two CRLs and no
		/// OCSP give only the tag-0 branch.
		/// </summary>
		internal Asn1Sequence ShowAddin(List <byte[]> crls, List <byte[]> ocspList)
		{
			Asn1Sequence attribute = new Asn1Sequence();
			attribute.RemovePlugin.Add(
				new Asn1ObjectIdentifier("1.2.840.113583.1.1.8"));

			Asn1Set values = new Asn1Set();
			attribute.RemovePlugin.Add(values);

			Asn1Sequence revocationInfo = new Asn1Sequence();
			values.RemovePlugin.Add(revocationInfo);
			if (crls.Count > 0)
			{
				Asn1ContextSpecificSequence crlTag = new Asn1ContextSpecificSequence(0, true);
				revocationInfo.RemovePlugin.Add(crlTag);

				Asn1Sequence crlSequence = new Asn1Sequence();
				crlTag.RemovePlugin.Add(crlSequence);
				for (int index = 0; index < crls.Count; index += 1)
				{
					crlSequence.RemovePlugin.Add(new Asn1EncodedData(crls[index]));
				}
			}

			if (ocspList.Count > 0)
			{
				Asn1ContextSpecificSequence ocspTag = new Asn1ContextSpecificSequence(1, true);
				revocationInfo.RemovePlugin.Add(ocspTag);

				Asn1Sequence ocspSequence = new Asn1Sequence();
				ocspTag.RemovePlugin.Add(ocspSequence);
				for (int index = 0; index < ocspList.Count; index += 1)
				{
					ocspSequence.RemovePlugin.Add(new Asn1EncodedData(ocspList[index]));
				}
			}

			return attribute;
		}

		/// <summary>
		/// Unsigned attributes are wrapped in context tag 1 and hold only the timestamp token
		/// attribute.
		/// </summary>
		private Asn1ContextSpecificSequence CreateUnsignedAttributes()
		{
			return new Asn1ContextSpecificSequence(1, true)
			{
				RemovePlugin = {
					OrderDockingPane(timestampToken)	}
			};
		}

		/// <summary>
		/// The token bytes are embedded unchanged, so they must already be a DER-encoded value.
		/// </summary>
		internal Asn1Sequence OrderDockingPane(byte[] token)
		{
			Asn1Sequence attribute = new Asn1Sequence {
				RemovePlugin = {
					new Asn1ObjectIdentifier("1.2.840.113549.1.9.16.2.14")	}
			};

			Asn1Set values = new Asn1Set();
			values.RemovePlugin.Add(new Asn1EncodedData(token));
			attribute.RemovePlugin.Add(values);

			return attribute;
		}

		/// <summary>
		/// The data is read in 64 KiB chunks, and the hash is finalized on the chunk that brings
		/// the running total to the stream's Length. For example, 100,000 bytes give one
		/// 65,536-byte TransformBlock and then a 34,464-byte TransformFinalBlock.
		/// </summary>
		private byte[] ComputeStreamDigest(SolutionOptions stream, Mivoza.Pdf.DigitalSignatures.PdfDigitalSignatureDigestAlgorithm algorithm)
		{
			byte[] digest = null;

			using (HashAlgorithm hashAlgorithm = RebuildCondition(algorithm))
			{

				byte[] buffer = new byte[65536];
				int totalRead = 0;
				int bytesRead;
				while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) > 0)
				{
					totalRead += bytesRead;
					if (totalRead == stream.Length)
					{
						byte[] finalBlock = hashAlgorithm.TransformFinalBlock(buffer, 0, bytesRead);
					}
					else
					{
						int processed = hashAlgorithm.TransformBlock(buffer, 0, bytesRead, buffer, 0);
					}

				}

				digest = hashAlgorithm.Hash;
			}

			return digest;
		}

		/// <summary>
		/// Each call creates a new hash provider that the caller must dispose; digest values other
		/// than the four listed return null.
		/// </summary>
		internal static HashAlgorithm RebuildCondition(Mivoza.Pdf.DigitalSignatures.PdfDigitalSignatureDigestAlgorithm algorithm)
		{
			HashAlgorithm hashAlgorithm = null;

			switch (algorithm)
			{
				case Mivoza.Pdf.DigitalSignatures.PdfDigitalSignatureDigestAlgorithm.Sha1:
					hashAlgorithm = new SHA1CryptoServiceProvider();
					break;
				case Mivoza.Pdf.DigitalSignatures.PdfDigitalSignatureDigestAlgorithm.Sha256:
					hashAlgorithm = new SHA256CryptoServiceProvider();
					break;
				case Mivoza.Pdf.DigitalSignatures.PdfDigitalSignatureDigestAlgorithm.Sha384:
					hashAlgorithm = new SHA384CryptoServiceProvider();
					break;
				case Mivoza.Pdf.DigitalSignatures.PdfDigitalSignatureDigestAlgorithm.Sha512:
					hashAlgorithm = new SHA512CryptoServiceProvider();
					break;
			}

			return hashAlgorithm;

		}

		/// <summary>
		/// Builds a timestamp request: version 1, a message imprint made of an AlgorithmIdentifier
		/// with NULL parameters and the hash, a random nonce, and a CommandInfo(true) element. The
		/// returned event data carries the imprint and the DER request.
		/// </summary>
		internal Mivoza.Pdf.DigitalSignatures.PdfTimeStampEventData BuildStream(byte[] data, Mivoza.Pdf.DigitalSignatures.PdfDigitalSignatureDigestAlgorithm algorithm, bool hashData)
		{
			byte[] imprintHash = data;

			if (hashData)
			{
				using (HashAlgorithm hashAlgorithm = RebuildCondition(algorithm))
				{
					imprintHash = hashAlgorithm.ComputeHash(data);
				}
			}

			Asn1Sequence hashAlgorithmIdentifier = new Asn1Sequence();
			hashAlgorithmIdentifier.RemovePlugin.Add(new Asn1ObjectIdentifier(UncheckTreeNode(algorithm)));
			hashAlgorithmIdentifier.RemovePlugin.Add(new Asn1Null());

			Asn1Sequence messageImprint = new Asn1Sequence();
			messageImprint.RemovePlugin.Add(hashAlgorithmIdentifier);
			messageImprint.RemovePlugin.Add(new Asn1OctetString(imprintHash));

			Asn1Sequence request = new Asn1Sequence();
			request.RemovePlugin.Add(new Asn1Integer(1));
			request.RemovePlugin.Add(messageImprint);
			byte[] nonceBytes = new byte[4];
			using (RandomNumberGenerator random = RandomNumberGenerator.Create())
			{
				random.GetBytes(nonceBytes);
			}
			// Masking with 0x7FFFFFFF clears the sign bit so the nonce is never negative; random
			// bytes that read as -5 become 2147483643.
			request.RemovePlugin.Add(new Asn1Integer(BitConverter.ToInt32(nonceBytes, 0) & 0x7FFFFFFF));
			request.RemovePlugin.Add(new CommandInfo(true));

			return new Mivoza.Pdf.DigitalSignatures.PdfTimeStampEventData(imprintHash, request.GetDerEncoding());
		}

		/// <summary>
		/// Pulls the token out of a timestamp response through DeviceManager.AllocatePath. The
		/// token is returned only when both byte checks on the status element pass; any failure or
		/// exception while parsing returns null, so callers keep a null token.
		/// </summary>
		internal byte[] ConnectPackage(byte[] response)
		{
			byte[] token = null;

			try
			{

				List <AssistantFactory> responseItems = DeviceManager.AllocatePath(response, 2);
				List <AssistantFactory> statusItems = DeviceManager.AllocatePath(responseItems[0].EnableBookmark[0].DeployDatabase, 1);
				if(statusItems[0].DisconnectOutline == 0x02)
				{
					if(statusItems[0].SortGroup[2] == 0x00)
					{
						token = responseItems[0].EnableBookmark[1].SortGroup;
					}
				}
			}
			catch
			{
				//Ignore, call returns null
			}

			return token;
		}

		/// <summary>
		/// Reads length bytes from offset as a big-endian unsigned value; bytes 0x01 0x02 give 258,
		/// and more than four bytes shift the high bits out of the int.
		/// </summary>
		private int ReadInteger(byte[] data, int offset, int length)
		{
			int value = 0;

			for (int index = 0; index < length; index += 1)
			{
				value = (value << 8) | data[offset + index];
			}

			return value;
		}


	}

}
