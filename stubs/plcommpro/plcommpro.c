/*
 * Stand-in for plcommpro, the C3 panel's native library, written from the calls that
 * ZKC3Connector makes. It holds no panel logic: Connect opens a TCP link to the address in its
 * parameters, and every other call sends its arguments over that link and hands back the
 * panel's answer (see stubs/C3Panel).
 * Request: a 32-bit length, then the call's name and its arguments, each ended by a zero byte.
 * Answer: a 32-bit code, a 32-bit text length, then the text.
 * A null handle or a lost link gives LINK_ERROR.
 */
#include <netdb.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <unistd.h>

#define LINK_ERROR -2

typedef struct
{
    int fd;
} Link;

/* Copies the value of name=value from "a=1,b= 2,..." into value, spaces around it dropped. */
static void read_parameter(const char *parameters, const char *name, char *value, size_t size)
{
    size_t length = strlen(name);
    const char *p = parameters;
    value[0] = 0;
    while (p != NULL && *p != 0)
    {
        while (*p == ' ')
            p++;
        if (strncmp(p, name, length) == 0 && p[length] == '=')
        {
            p += length + 1;
            while (*p == ' ')
                p++;
            size_t n = strcspn(p, ", ");
            if (n >= size)
                n = size - 1;
            memcpy(value, p, n);
            value[n] = 0;
            return;
        }
        p = strchr(p, ',');
        if (p != NULL)
            p++;
    }
}

static int send_all(int fd, const char *data, size_t size)
{
    while (size > 0)
    {
        ssize_t n = send(fd, data, size, MSG_NOSIGNAL);
        if (n <= 0)
            return 0;
        data += n;
        size -= n;
    }
    return 1;
}

static int recv_all(int fd, void *data, size_t size)
{
    char *p = data;
    while (size > 0)
    {
        ssize_t n = recv(fd, p, size, 0);
        if (n <= 0)
            return 0;
        p += n;
        size -= n;
    }
    return 1;
}

/* Sends args to the panel and returns its code; its text goes to buffer, zero-terminated. */
static int call(void *h, const char **args, int count, char *buffer, int buffersize)
{
    Link *link = h;
    if (link == NULL)
        return LINK_ERROR;

    uint32_t length = 0;
    for (int i = 0; i < count; i++)
        length += strlen(args[i]) + 1;
    char *request = malloc(sizeof length + length);
    memcpy(request, &length, sizeof length);
    char *p = request + sizeof length;
    for (int i = 0; i < count; i++)
    {
        size_t n = strlen(args[i]) + 1;
        memcpy(p, args[i], n);
        p += n;
    }
    int sent = send_all(link->fd, request, sizeof length + length);
    free(request);

    int32_t answer[2];
    if (!sent || !recv_all(link->fd, answer, sizeof answer) || answer[1] < 0)
        return LINK_ERROR;
    char *text = malloc(answer[1] + 1);
    if (!recv_all(link->fd, text, answer[1]))
    {
        free(text);
        return LINK_ERROR;
    }
    if (buffer != NULL && buffersize > 0)
    {
        int n = answer[1] < buffersize - 1 ? answer[1] : buffersize - 1;
        memcpy(buffer, text, n);
        buffer[n] = 0;
    }
    free(text);
    return answer[0];
}

void *Connect(const char *parameters)
{
    char host[256], port[16];
    read_parameter(parameters, "ipaddress", host, sizeof host);
    read_parameter(parameters, "port", port, sizeof port);

    struct addrinfo hints = { 0 }, *address;
    hints.ai_family = AF_INET;
    hints.ai_socktype = SOCK_STREAM;
    if (getaddrinfo(host, port, &hints, &address) != 0)
        return NULL;
    int fd = socket(address->ai_family, address->ai_socktype, address->ai_protocol);
    if (fd >= 0 && connect(fd, address->ai_addr, address->ai_addrlen) != 0)
    {
        close(fd);
        fd = -1;
    }
    freeaddrinfo(address);
    if (fd < 0)
        return NULL;

    Link *link = malloc(sizeof *link);
    link->fd = fd;
    return link;
}

void Disconnect(void *h)
{
    if (h == NULL)
        return;
    close(((Link *)h)->fd);
    free(h);
}

int GetRTLog(void *h, char *buffer, int buffersize)
{
    char size[16];
    snprintf(size, sizeof size, "%d", buffersize);
    const char *args[] = { "GetRTLog", size };
    return call(h, args, 2, buffer, buffersize);
}

int ControlDevice(void *h, int operationid, int param1, int param2, int param3, int param4, const char *options)
{
    char numbers[5][16];
    int values[5] = { operationid, param1, param2, param3, param4 };
    for (int i = 0; i < 5; i++)
        snprintf(numbers[i], sizeof numbers[i], "%d", values[i]);
    const char *args[] = { "ControlDevice", numbers[0], numbers[1], numbers[2], numbers[3], numbers[4], options };
    return call(h, args, 7, NULL, 0);
}

int DeleteDeviceData(void *h, const char *tablename, const char *data, const char *options)
{
    const char *args[] = { "DeleteDeviceData", tablename, data, options };
    return call(h, args, 4, NULL, 0);
}

int SetDeviceParam(void *h, const char *itemvalues)
{
    const char *args[] = { "SetDeviceParam", itemvalues };
    return call(h, args, 2, NULL, 0);
}

int GetDeviceData(void *h, char *buffer, int buffersize, const char *tablename, const char *filename, const char *filter, const char *options)
{
    const char *args[] = { "GetDeviceData", tablename, filename, filter, options };
    return call(h, args, 5, buffer, buffersize);
}

int SetDeviceData(void *h, const char *tablename, const char *data, const char *options)
{
    const char *args[] = { "SetDeviceData", tablename, data, options };
    return call(h, args, 4, NULL, 0);
}
