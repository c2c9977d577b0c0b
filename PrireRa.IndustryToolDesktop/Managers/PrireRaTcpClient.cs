/*
 * Keeps a TCP connection to one address and port, sending queued byte packets from one background
 * loop and raising ReceivedData from another. Connect opens the socket and starts both loops on a
 * shared token. Callers then Push packets, or call PushUntilSend to block until the sending loop
 * reports the outcome. The loops coordinate through a ManualResetEventSlim: the receiving loop
 * resets it when a receive fails, and the sending loop then closes, reconnects, optionally resends
 * the handshake and sets it again so receiving resumes. Clear and Close mark queued packets failed
 * and release any callers waiting on them.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace PrireRa.IndustryToolDesktop.Managers
{
	internal class PrireRaTcpClient
	{
		private Socket _tcpSocket;

		/// <summary>
		/// Shared by callers and the sending loop; every access is under a lock on the queue
		/// itself.
		/// </summary>
		private readonly Queue<TcpDataPacket> _queue;

		/// <summary>
		/// Cancels both loops; replaced on each successful Connect.
		/// </summary>
		private CancellationTokenSource _cts;

		private CancellationTokenSource _ctsClear;

		/// <summary>
		/// Raised on the receiving loop's thread with that loop's reused 512-byte buffer, so only
		/// the first Len bytes are valid and the next receive overwrites them.
		/// </summary>
		public event EventHandler<(byte[] Data, int Len)> ReceivedData;

		public PrireRaTcpClient()
		{
			_queue = new Queue<TcpDataPacket>();
		}

		public void Dispose()
		{
			Close();
		}

		/// <summary>
		/// Returns false without starting any loop when the first connection fails within
		/// timeoutMillSec; after that, drops are handled by the loops reconnecting to the same ip
		/// and port.
		/// </summary>
		public bool Connect(string ip, int port, int timeoutMillSec = 500, string copterID = null, byte? lastByte = null)
		{
			var connected = ConnectInner(ip, port, timeoutMillSec);
			if (connected)
			{
				_cts = new CancellationTokenSource();
				_ctsClear = new CancellationTokenSource();

				// Starts set so the receiving loop may read at once; the receiving loop resets it
				// to ask the sending loop to reconnect.
				var signalReportToReconnect = new ManualResetEventSlim(true);
				StartSendingLoop(copterID, lastByte, ip, port, timeoutMillSec, _cts.Token, signalReportToReconnect);
				StartReceivingLoop(_cts.Token, signalReportToReconnect);
			}

			return connected;
		}

		public void Push(byte[] data, int len)
		{
			lock (_queue)
			{
				var packet = new TcpDataPacket
				{
					Data = data,
					Len = len
				};

				_queue.Enqueue(packet);
			}
		}

		/// <summary>
		/// Blocks until the sending loop sets the packet's event after a send attempt, or until
		/// Clear or Close fails it; if token is cancelled first it returns false, yet the packet
		/// stays queued and may still be sent.
		/// </summary>
		public bool PushUntilSend(byte[] data, int len, CancellationToken token)
		{
			TcpDataPacket packet;

			lock (_queue)
			{
				packet = new TcpDataPacket
				{
					Data = data,
					Len = len,
					ResetEvent = new ManualResetEventSlim(false)
				};

				_queue.Enqueue(packet);
			}

			bool rtn;

			try
			{
				packet.ResetEvent.Wait(token);

				rtn = packet.IsSucceeded;
			}
			catch(OperationCanceledException)
			{
				rtn = false;
			}

			return rtn;
		}

		/// <summary>
		/// Queued packets are marked failed and their waiters released before they are dropped.
		/// </summary>
		public void Clear(bool bCancelRetrySendingPackets)
		{
			if(bCancelRetrySendingPackets)
				_ctsClear?.Cancel();

			lock (_queue)
			{
				FailQueuedPackets();
				_queue.Clear();
			}
		}

		private void FailQueuedPackets()
		{
			foreach (var queuedPacket in _queue)
			{
				queuedPacket.IsSucceeded = false;
				queuedPacket.ResetEvent?.Set();
			}
		}

		/// <summary>
		/// Loops are cancelled before the socket is torn down, so their token checks end them
		/// instead of starting a reconnect; packets are failed but left in the queue.
		/// </summary>
		public void Close()
		{
			_ctsClear?.Cancel();
			_cts?.Cancel();
			DisconnectInner();

			lock (_queue)
			{
				FailQueuedPackets();
			}
		}

		private bool ConnectInner(string ip, int port, int timeoutMillSec)
		{
			// Replaces the field on each call; the receiving loop rereads the field on every pass,
			// so it picks up a reconnected socket.
			_tcpSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			_tcpSocket.SendTimeout = 300;

			var rst = _tcpSocket.BeginConnect(IPAddress.Parse(ip), port, null, null);
			// An attempt not completed within timeoutMillSec counts as failed; a completed attempt
			// may still have failed, which EndConnect reveals by throwing.
			rst.AsyncWaitHandle.WaitOne(timeoutMillSec, true);

			var connected = rst.IsCompleted;
			if (connected)
			{
				try
				{
					_tcpSocket.EndConnect(rst);
				}
				catch
				{
					connected = false;
				}
			}
		
			return connected;
		}

		/// <summary>
		/// Each step is tried on its own with errors ignored, so teardown goes through on an
		/// unconnected or already disposed socket.
		/// </summary>
		private void DisconnectInner()
		{
			try
			{
				_tcpSocket.Shutdown(SocketShutdown.Both);
			}
			catch
			{
			}

			try
			{
				_tcpSocket.Close();
			}
			catch
			{
			}

			try
			{
				_tcpSocket.Dispose();
			}
			catch
			{
			}
		}

		private void SendHandSakePacket(string copterID, byte? lastByte)
		{
			// For id "7" the text is "mid=7", with lastByte then appended as one raw byte when
			// given.
			var connectStr = $"{"mid="}{copterID}";
			var connectData = Encoding.Default.GetBytes(connectStr);

			if (lastByte != null)
			{
				var resizeLength = connectData.Length + 1;
				Array.Resize(ref connectData, resizeLength);
				connectData[resizeLength - 1] = lastByte.Value;
			}

			_tcpSocket?.Send(connectData, 0, connectData.Length, SocketFlags.None);
		}

		private void StartSendingLoop(
			string copterID, 
			byte? lastByte, 
			string ip, 
			int port, 
			int timeoutMillSec, 
			CancellationToken token,
			ManualResetEventSlim signalReportToReconnect)
		{
			Task.Run(
				async () =>
				{
					// While false, dequeued packets are failed without a send until a reconnect
					// succeeds.
					var bConnected = true;

					if (!string.IsNullOrEmpty(copterID))
					{
						try
						{
							SendHandSakePacket(copterID, lastByte);
						}
						catch (Exception)
						{
							bConnected = false;
						}

						try
						{
							await Task.Delay(500, token);
						}
						catch
						{
							return;
						}
					}

					while (!token.IsCancellationRequested)
					{
						TcpDataPacket packet = null;

						lock (_queue)
						{
							if (_queue.Count > 0) packet = _queue.Dequeue();
						}

						if (packet != null)
						{
							if (bConnected)
							{
								try
								{
									var sentBytes = _tcpSocket.Send(packet.Data, packet.Len, SocketFlags.None);
									// A send of zero bytes counts as a failure.
									packet.IsSucceeded = sentBytes > 0;
									packet.ResetEvent?.Set();
								}
								catch (ObjectDisposedException)
								{
									packet.IsSucceeded = false;
									packet.ResetEvent?.Set();
									// A disposed socket, as after Close, ends the loop instead of
									// reconnecting.
									break;
								}
								catch (Exception)
								{
									packet.IsSucceeded = false;
									packet.ResetEvent?.Set();
									bConnected = false;
								}
							}
							else
							{
								packet.IsSucceeded = false;
								packet.ResetEvent?.Set();
							}

							try
							{
								await Task.Delay(10, token);
							}
							catch
							{
								break;
							}

						} //else, no packet for the moment due to switching to next packet or not inserted yet due to switching to next packet.

						// Keeps sending while the receiving loop has not flagged a problem and
						// sends succeed; otherwise falls through to reconnect.
						if (signalReportToReconnect.IsSet && bConnected)
							continue;

						bConnected = false;
						DisconnectInner();

						try
						{
							await Task.Delay(100, token);
						}
						catch
						{
							break;
						}

						// On failure the loop repeats, about 120 ms per pass, failing one dequeued
						// packet per pass, until it connects or is cancelled; meanwhile the
						// receiving loop stays blocked on the unset event.
						bConnected = ConnectInner(ip, port, timeoutMillSec);
						if (!bConnected)
						{
							try
							{
								await Task.Delay(20, token);
							}
							catch
							{
								break;
							}
							continue;
						}


						if (!string.IsNullOrEmpty(copterID))
						{
							try
							{
								SendHandSakePacket(copterID, lastByte);
							}
							catch (Exception)
							{
								bConnected = false;
								continue;
							}

							try
							{
								await Task.Delay(500, token);
							}
							catch
							{
								break;
							}
						}

						//let ReceivingLoop carry on
						signalReportToReconnect.Set();

						try
						{
							await Task.Delay(20, token);
						}
						catch
						{
							break;
						}

					}
				});
		}

		private void StartReceivingLoop(CancellationToken token, ManualResetEventSlim signalRaiseToReconnect)
		{
			Task.Run(
				async () =>
					{
						var buffer = new byte[512];
						while (!token.IsCancellationRequested)
						{
							// Snapshot, because the sending loop may replace the field while
							// reconnecting.
							var socket = _tcpSocket;
							if(socket == null)
							{
								try
								{
									await Task.Delay(50, token);
								}
								catch
								{
									break;
								}

								continue;
							}

							var bResetReceive = false;
							Exception receiveException = null;
							try
							{
								// Blocks while a reconnect is pending, so no read is made on a
								// socket being replaced.
								signalRaiseToReconnect.Wait(token);

								var length = socket.Receive(buffer);

								// Zero bytes means the peer closed the connection, so it is
								// treated as a reset and triggers a reconnect.
								if (length > 0)
									ReceivedData?.Invoke(this, (buffer, length));
								else
									receiveException = new SocketException((int)SocketError.ConnectionReset);
							}
							catch (ObjectDisposedException)
							{
								// The socket was disposed, typically mid-reconnect; pause and
								// retry with the current field without signalling.
								bResetReceive = true;
							}
							catch (OperationCanceledException)
							{
								break;
							}
							catch (Exception ex)
							{
								receiveException = ex;
							}

							if (bResetReceive)
							{
								try
								{
									await Task.Delay(50, token);
								}
								catch
								{
								}

								continue;
							}

							if (receiveException == null)
								continue;

							// A timed-out receive is not treated as a broken connection, so the
							// loop only pauses and reads again.
							if (receiveException is SocketException socketEx && socketEx.SocketErrorCode == SocketError.TimedOut)
							{
								try
								{
									await Task.Delay(10, token);
								}
								catch
								{
									break;
								}

								continue;
							}

							// Any other error makes this loop block at the next Wait and signals
							// the sending loop to reconnect.
							signalRaiseToReconnect.Reset();

							try
							{
								await Task.Delay(100, token);
							}
							catch
							{
								break;
							}
						}
					});
		}
	}
}
