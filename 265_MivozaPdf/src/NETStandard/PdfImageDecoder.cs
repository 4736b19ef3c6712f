/*
 * Decodes a wavelet-coded image codestream by building a chain of stages, each made from the one
 * before. The error messages name these stages as header reader, bit stream reader, entropy
 * decoder, ROI de-scaler, dequantizer and inverse wavelet transform. The transform's wrapper fc
 * may pass through four more color stages, and the last object in the chain supplies width, height
 * and component count. ReadImageInfo stops there. Decode goes on to size the target stream, pull
 * each row of every component from that last object, and write 8-bit interleaved pixels at
 * computed offsets. Both methods set startTime when they start; only Decode sets finishTime, when
 * it completes.
 */
using Mivoza.Pdf.NetStandard;
namespace Mivoza.Pdf.NETStandard
{
	using System;
	using System.IO;
	using Mivoza.Pdf.Core;


	internal partial class PdfImageDecoder
	{
		/// <summary>
		/// Both times start out equal, so DecodingTime is zero before any decode.
		/// </summary>
		private DateTime startTime = new DateTime(100);
		private DateTime finishTime = new DateTime(100);
		public PdfImageDecoder()
		{
		}

		internal TimeSpan DecodingTime
		{
			get
			{
				return (finishTime - startTime);
			}
		}

        internal void ReadImageInfo(Stream inputStream, out int width, out int height, out int components)
		{
			startTime = DateTime.Now;
			StoreStream input;
			ToolboxProvider param;
			// The parameters come from CreateDefaultParameters, where "nocolorspace" is "Off",
			// which allows the color stages.
			param = new ToolboxProvider(CreateDefaultParameters());
			input = new BitmapLayout(inputStream);
			ActivitySettings headerDec = new ActivitySettings(input);
			headerDec.DeployDatabase();
			// DisconnectOutline is passed to the input through ExtractEmulator only when the
			// header reader sets addressPosition; the same flag later gates the color stages.
			if (headerDec.addressPosition == true)
			{
				input.ExtractEmulator(headerDec.DisconnectOutline);
			}
			// read file format and  codestream header info
            CommandSet pl = new CommandSet();
            ConditionFactory hdKakadu;

            // An IOException here is wrapped with a message about a short or bad header. The later
            // stages wrap an ArgumentException the same way, and the original exception is always
            // kept as the inner one.
            try
            {
                hdKakadu = new ConditionFactory(input, param, pl);
            }
            catch (IOException e) 
            {
                throw new Exception("Codestream too short or bad header, unable to decode.", e);
            }

			int num_components = hdKakadu.OpenStore;

			MenuInvoker decCk = hdKakadu.DisconnectPciture;

			// Each component has one depth, read from the header and handed to the dequantizer and
			// to fc.
			int[] depth = new int[num_components];
			for (int c=0; c<num_components; c++)
			{
				depth[c] = hdKakadu.DisableComponent(c);
			}

			Project PO;
			try
			{
				PO = Project.OrderDialog(input, hdKakadu, param, decCk, false, pl);
			}
			catch (IOException e) 
			{
				throw new Exception("Error while reading bit stream header or parsing packets.", e);
			}
			catch (System.ArgumentException e) 
			{
				throw new Exception("Cannot instantiate bit stream reader.", e);
			}

			MenuItemList entDec;
			try
			{
				entDec = hdKakadu.RemoveActivator(PO, param);
			}
			catch (System.ArgumentException e) 
			{
				throw new Exception("Cannot instantiate entropy decoder.", e);
			}

			WindowSerializer roid;
			try
			{
				roid = hdKakadu.AllocateReference(entDec, param, decCk);
			}
			catch (System.ArgumentException e) 
			{
				throw new Exception("Cannot instantiate roi de-scaler.", e);
			}

			DirectoryToken dequantizer;
			try
			{
				dequantizer = hdKakadu.CopyPlugin(roid, depth, decCk);
			}
			catch (System.ArgumentException e) 
			{
				throw new Exception("Cannot instantiate dequantizer.", e);
			}

			StubTable iw_synth;
			try
			{
				iw_synth = StubTable.EditDrive(dequantizer, decCk);
			}
			catch (System.ArgumentException e) 
			{
				throw new Exception("Cannot instantiate inverse wavelet transform.", e);
			}

			// The value read from PO is set as the transform's ReplaceDisk before fc wraps the
			// transform.
			int cc = PO.ViewEditor;
			iw_synth.ReplaceDisk = cc;

			TreeNodeStack fc = new TreeNodeStack(new AssistantDictionary(iw_synth, 0), decCk, depth, param);

			ConfigLayout color;

			IconSite cp;
			IconSite denormalizedCp;
			IconSite channelMixingCp;
			IconSite resizedCp;
			IconSite output;
            // The four color stages run only when addressPosition is set and "nocolorspace" is
            // "Off". Each stage wraps the previous one, and the last becomes output; otherwise
            // output is fc.
            if (headerDec.addressPosition == true)
            {
                if (param.ExtractProcess("nocolorspace").Equals("Off"))
                {
                    try
                    {
                        color = new ConfigLayout(input, hdKakadu, param);

                        cp = hdKakadu.FormatTextFile(fc, color);
                        denormalizedCp = hdKakadu.AddToolbar(cp, color);
                        channelMixingCp = hdKakadu.ConnectTemplate(denormalizedCp, color);
                        resizedCp = hdKakadu.EditActivator(channelMixingCp, color);

                        output = resizedCp;
                    }
                    catch (Exception e)
                    {
                        e = new Exception();
                        throw e;
                    }
                }
                else
                {
                    output = fc;
                }
            }
            else
            {
                output = fc;
            }
            if (output == null)
            {
                output = fc;
            }

			// The dimensions and component count come from the final stage, so they reflect any
			// color processing.
			width = output.FreeDialog;
			height = output.DeployResource;
			components = output.AttachSymbol;
		}

		internal PdfBlockStream Decode(Stream inputStream, ref int width, ref int height)
		{
			// The decoded pixels go into a new PdfBlockStream.
			PdfBlockStream result = new PdfBlockStream();
			Decode(inputStream, result, ref width, ref height);
			return result;
		}

		internal void Decode(Stream inputStream, PdfStream baseStream, ref int width, ref int height)
		{
			// The stage chain below is built exactly as in ReadImageInfo.
			startTime = DateTime.Now;
			StoreStream input;
			ToolboxProvider param;
			param = new ToolboxProvider(CreateDefaultParameters());
			input = new BitmapLayout(inputStream);
			ActivitySettings headerDec = new ActivitySettings(input);
			headerDec.DeployDatabase();
			if (headerDec.addressPosition == true)
			{
				input.ExtractEmulator(headerDec.DisconnectOutline);
			}
			// read file format and  codestream header info
            CommandSet pl = new CommandSet();
            ConditionFactory hdKakadu;

            try
            {
                hdKakadu = new ConditionFactory(input, param, pl);
            }
            catch (IOException e) 
            {
                throw new Exception("Codestream too short or bad header, unable to decode.", e);
            }

			int num_components = hdKakadu.OpenStore;

			MenuInvoker decCk = hdKakadu.DisconnectPciture;

			int[] depth = new int[num_components];
			for (int c=0; c<num_components; c++)
			{
				depth[c] = hdKakadu.DisableComponent(c);
			}

			Project PO;
			try
			{
				PO = Project.OrderDialog(input, hdKakadu, param, decCk, false, pl);
			}
			catch (IOException e) 
			{
				throw new Exception("Error while reading bit stream header or parsing packets.", e);
			}
			catch (System.ArgumentException e) 
			{
				throw new Exception("Cannot instantiate bit stream reader.", e);
			}

			MenuItemList entDec;
			try
			{
				entDec = hdKakadu.RemoveActivator(PO, param);
			}
			catch (System.ArgumentException e) 
			{
				throw new Exception("Cannot instantiate entropy decoder.", e);
			}

			WindowSerializer roid;
			try
			{
				roid = hdKakadu.AllocateReference(entDec, param, decCk);
			}
			catch (System.ArgumentException e) 
			{
				throw new Exception("Cannot instantiate roi de-scaler.", e);
			}

			DirectoryToken dequantizer;
			try
			{
				dequantizer = hdKakadu.CopyPlugin(roid, depth, decCk);
			}
			catch (System.ArgumentException e) 
			{
				throw new Exception("Cannot instantiate dequantizer.", e);
			}

			StubTable iw_synth;
			try
			{
				iw_synth = StubTable.EditDrive(dequantizer, decCk);
			}
			catch (System.ArgumentException e) 
			{
				throw new Exception("Cannot instantiate inverse wavelet transform.", e);
			}

			int cc = PO.ViewEditor;
			iw_synth.ReplaceDisk = cc;

			TreeNodeStack fc = new TreeNodeStack(new AssistantDictionary(iw_synth, 0), decCk, depth, param);

			ConfigLayout color;

			IconSite cp;
			IconSite denormalizedCp;
			IconSite channelMixingCp;
			IconSite resizedCp;
			IconSite output;
            if (headerDec.addressPosition == true)
            {
                if (param.ExtractProcess("nocolorspace").Equals("Off"))
                {
                    try
                    {
                        color = new ConfigLayout(input, hdKakadu, param);

                        cp = hdKakadu.FormatTextFile(fc, color);
                        denormalizedCp = hdKakadu.AddToolbar(cp, color);
                        channelMixingCp = hdKakadu.ConnectTemplate(denormalizedCp, color);
                        resizedCp = hdKakadu.EditActivator(channelMixingCp, color);

                        output = resizedCp;
                    }
                    catch (Exception e)
                    {
                        e = new Exception();
                        throw e;
                    }
                }
                else
                {
                    output = fc;
                }
            }
            else
            {
                output = fc;
            }
            if (output == null)
            {
                output = fc;
            }

            // Each component takes one byte, so bytes per pixel equals the component count and a
            // scanline is width times that. For example, 100 pixels wide with 3 components gives
            // 300-byte scanlines; at height 50 the stream is set to 15000 bytes.
            int bits_off_numbits = output.AttachSymbol;
            int bytes_per_pel = bits_off_numbits;
            int bytes_per_scanline_fullsize = output.FreeDialog * bytes_per_pel;

            baseStream.SetLength((long)(bytes_per_scanline_fullsize * output.DeployResource));

            width = output.FreeDialog;
            height = output.DeployResource;

			// The descriptor's activeWrapper and addressPosition bound the two loops below.
			ControlTree desc = output.ReplacePane(null);

			// comp_base counts inner iterations across both loops and is passed to the size
			// queries.
			int comp_base = 0;

			for (int resIdx=0; resIdx<desc.activeWrapper; resIdx++)
			{
				for (int tag=0; tag<desc.addressPosition; tag++)
				{
					output.UnregisterNetwork(tag, resIdx);
					int size_full_width = output.BatchBuildWindow(comp_base, 0);
					int size_full_height = output.LoadCondition(comp_base, 0);
					// size_dimx and size_dimy are the block's pixel origin in the full image, used
					// below to place each row.
					int size_dimx = output.GenerateAction(0) - (int)Math.Ceiling((float)output.BuildBitmap / (float)output.CleanBitmap(0));
					int size_dimy = output.PrintFile(0) - (int)Math.Ceiling((float)output.UpdateSolution / (float)output.CleanSelection(0));
					ReferenceEventArgs[] ack = new ReferenceEventArgs[bits_off_numbits];
					int[] max_c = new int[bits_off_numbits];
					int[] min_c = new int[bits_off_numbits];
					int[] shift_c = new int[bits_off_numbits];
					int c;
		
					// max_c is the offset added to every sample and min_c the upper clamp, both
					// taken from component 0's depth, and shift_c is the right shift applied
					// first. At 8 bits these are 128 and 255, so a shifted sample of -128 becomes
					// 0 and 127 becomes 255.
					for(c=0; c < bits_off_numbits; c++)
					{
						ack[c] = new ReferenceEventArgs();
						max_c[c] = 1<<(output.DisconnectXmlFile(0)-1);
						min_c[c] = (1<<output.DisconnectXmlFile(0))-1;
						shift_c[c] = output.RebuildDevice(0);
					}
						
					// size_full_width is used as the number of rows and size_full_height as the
					// number of samples per row, so line_bytes holds one row of interleaved
					// pixels.
					byte[] line_bytes = new byte[size_full_height * bits_off_numbits];
					for(int y=0; y < size_full_width; y++)
					{
						int c_off;
						// Each component gets a one-row request at row y covering size_full_height
						// samples. ListDeployment fills in the request's sessionLength array and
						// its nextColor offset.
						for(c_off=bits_off_numbits -1; c_off >= 0; c_off--)
						{
							ack[c_off].queryCollection = 0;
							ack[c_off].previousLog = y;
							ack[c_off].outputCache = size_full_height;
							ack[c_off].handlerLength = 1;
							ControlInfo conInfo = output.ListDeployment(ack[c_off],c_off);
								
						}
						int line_offset;
						int[] subsLine_offset = new int[bits_off_numbits];
						// Each component's read index starts at its last sample in the row
						// (nextColor + samples - 1) and steps back once per x, so sample x is read
						// from nextColor + x.
						for(int offset_idx=bits_off_numbits - 1;offset_idx>=0;offset_idx--)
						{
							subsLine_offset[offset_idx] = ack[offset_idx].nextColor + size_full_height-1;
						}
						for(int x=size_full_height-1; x >= 0; x--)
						{
							int[] val = new int[bits_off_numbits];

							for(int id=bits_off_numbits - 1; id >=0; id--)
							{
								val[id] = (ack[id].sessionLength[subsLine_offset[id]--] >> shift_c[id]) + max_c[id];
								// The value is clamped to the range 0..min_c before any rescaling.
								val[id] = (val[id] < 0 ? 0 : (val[id] > min_c[id] ? min_c[id] : val[id]));

								// Depths other than 8 are rescaled to 0..255: at 12 bits, 4095
								// maps to 255 and 2048 to round(127.53) = 128.
								if (output.DisconnectXmlFile(id) != 8)
								{
									val[id] = (int)Math.Round((float)val[id] / (Math.Pow(2,output.DisconnectXmlFile(id)) - 1) * 255);
								}
							}

							// Pixel x starts at x * bytes_per_pel, and its components follow in
							// order.
							line_offset = x * bytes_per_pel;
							switch (bits_off_numbits)
							{
								case 1: 
									line_bytes[line_offset] = (byte)val[0]; 
									break;
								case 3:
									line_bytes[line_offset] =	(byte)val[0]; 
									line_bytes[line_offset+1] =	(byte)val[1]; 
									line_bytes[line_offset+2] =	(byte)val[2]; 
									break;
								case 4:
									line_bytes[line_offset] =	(byte)val[0]; 
										line_bytes[line_offset+1] =	(byte)val[1]; 
										line_bytes[line_offset+2] =	(byte)val[2];
										line_bytes[line_offset+3] = (byte)val[3];
									break;
							}
						}
						// Row y lands size_dimy + y full scanlines in, plus size_dimx pixels. With
						// origin 0,0, row 2 and 300-byte scanlines, the offset is 600.
						int offset = (size_dimy + y) * bytes_per_scanline_fullsize + size_dimx * bytes_per_pel;

						// A row that would run past the end of the stream is skipped, not
						// truncated.
						if (offset + line_bytes.Length <= baseStream.Length)
						{
							baseStream.Position = offset;
							baseStream.Write(line_bytes, 0, line_bytes.Length);
						}
					}

					comp_base++;
				}
			}

			this.finishTime = DateTime.Now;
		}


        /// <summary>
        /// Each key pairs with a default string or null. Both decode paths read "nocolorspace" from
        /// this set, and its value "Off" enables the color stages.
        /// </summary>
        internal ToolboxProvider CreateDefaultParameters()
        {
            return new ToolboxProvider()
            {
                {"Cverber", "on"},
                {"Cer", "on"},
                {"Rno_roi", null},
                {"IcolorSpacedebug", null},
                {"res", "5"},
                {"rate", "-1"},
                {"nbytes", "-1"},
                {"parsing", "on"},
                {"ncb_quit", "-1"},
                {"l_quit", "-1"},
                {"poc_quit", "Off"},
                {"m_quit", "-1"},
                {"one_tp", "Off"},
                {"comp_transf", "on"},
                {"cdstr_info", "Off"},
                {"nocolorspace", "Off"},
                {"colorspace_debug", "Off"}
            };
        }

	}
}
